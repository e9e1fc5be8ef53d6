/*
 * Code-behind for a XAML-defined data template; the constructor loads its markup through
 * InitializeComponent.
 */
using EvneTro.ViewModels;

namespace EvneTro.Pages.Journal.Templates;

public partial class JournalSuggestionItemTemplate : DataTemplate
{
    public JournalSuggestionItemTemplate()
    {
        InitializeComponent();
    }
}
