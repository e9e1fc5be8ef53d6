/*
 * Code-behind for a XAML content view whose constructor only loads the paired markup.
 */
namespace EvneTro.Pages.Lesson;

public partial class LessonSearchResultItem : ContentView
{
    public LessonSearchResultItem()
    {
        InitializeComponent();
    }
}
