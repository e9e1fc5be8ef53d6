/*
 * A content page that loads its markup, then binds to the page model passed in.
 */
using EvneTro.PageModels.LessonModule;

namespace EvneTro.Pages.LessonModule;

public sealed partial class LessonsWithinModulePage : ContentPage
{
    public LessonsWithinModulePage(LessonsWithinModulePageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }
}
