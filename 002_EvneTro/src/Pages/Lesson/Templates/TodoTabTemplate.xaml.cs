/*
 * Data template whose content is loaded from its paired XAML markup by InitializeComponent.
 */
namespace EvneTro.Pages.Lesson.Templates;

public partial class TodoTabTemplate : DataTemplate
{
    public TodoTabTemplate()
    {
        InitializeComponent();
    }
}
