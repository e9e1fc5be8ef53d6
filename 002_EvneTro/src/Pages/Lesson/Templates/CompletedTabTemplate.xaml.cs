/*
 * A data template whose layout is defined in its paired XAML markup.
 */
namespace EvneTro.Pages.Lesson.Templates;

public partial class CompletedTabTemplate : DataTemplate
{
    public CompletedTabTemplate()
    {
        // Builds the template content from the XAML when constructed.
        InitializeComponent();
    }
}
