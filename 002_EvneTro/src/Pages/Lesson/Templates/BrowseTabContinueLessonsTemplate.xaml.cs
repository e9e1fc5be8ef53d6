/*
 * Builds a XAML template whose code-behind only loads its markup on construction.
 */
using EvneTro.Constants;
using EvneTro.Controls;
using EvneTro.PageModels;
using EvneTro.ViewModels;
using DevExpress.Maui.Core;

namespace EvneTro.Pages.Lesson.Templates;

public partial class BrowseTabContinueLessonsTemplate
{
    public BrowseTabContinueLessonsTemplate()
    {
        // Loads the paired XAML; without it the template stays empty.
        InitializeComponent();
    }
}
