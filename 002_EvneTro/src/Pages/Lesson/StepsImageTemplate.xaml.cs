/*
 * Partial code-behind class whose constructor builds the view declared in its markup.
 */
namespace EvneTro.Pages.Lesson;

public partial class StepsImageTemplate
{
    public StepsImageTemplate()
    {
        // Loads the markup, creating its named elements; nothing else runs here.
        InitializeComponent();
    }
}
