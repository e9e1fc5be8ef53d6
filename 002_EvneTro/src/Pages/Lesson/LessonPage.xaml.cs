/*
 * Binds the page to the model it is given, and drops that binding when disposed.
 */
using EvneTro.PageModels;

namespace EvneTro.Pages.Lesson;

public sealed partial class LessonPage : ContentPage, IDisposable
{
    public LessonPage(LessonPageModel model)
    {
        InitializeComponent();
        BindingContext = model;
    }

    public void Dispose()
    {
        // Clearing this detaches the page's bindings from the model.
        BindingContext = null;
    }
}
