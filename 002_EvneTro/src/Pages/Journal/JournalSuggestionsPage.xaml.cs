/*
 * Builds the page's XAML-defined interface and binds it to the page model passed in.
 */
using EvneTro.PageModels.Journal;

namespace EvneTro.Pages.Journal;

public partial class JournalSuggestionsPage : ContentPage
{
    public JournalSuggestionsPage(JournalSuggestionsPageModel model)
    {
        InitializeComponent();
        BindingContext = model;
    }
}
