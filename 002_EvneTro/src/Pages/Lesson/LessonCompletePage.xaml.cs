/*
 * Shows the lesson-complete screen, binds the injected page model and blocks the back button.
 */
using EvneTro.PageModels.Lesson;

namespace EvneTro.Pages.Lesson;

public partial class LessonCompletePage : ContentPage
{
    public LessonCompletePage(LessonCompletePageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the press as handled, so the default back navigation never runs.
        return true;
    }
}
