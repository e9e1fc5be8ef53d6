/*
 * A reusable content view whose layout is built from its paired XAML markup when constructed.
 */
namespace EvneTro.Pages.Lesson;

public partial class LessonItem : ContentView
{
    public LessonItem()
    {
        InitializeComponent();
    }
}
