/*
 * Wraps one journal template suggestion for a list, tracking its position in the collection, and
 * builds once, at construction, the navigation that pushes the entry page to start a new entry
 * from that template.
 */
using IxtaTra.Client.Models.Journal;
using EvneTro.Models.Journal;
using EvneTro.PageModels.Journal;
using CommunityToolkit.Mvvm.ComponentModel;
using Nalu;

namespace EvneTro.ViewModels;

public partial class JournalSuggestionItemViewModel : ObservableObject, ICollectionPositionAware
{
    [ObservableProperty] private CollectionItemPosition _collectionPosition;

    public INavigationInfo CreateEntryNavigation { get; }

    public JournalTemplate Suggestion { get; }

    public JournalSuggestionItemViewModel(JournalTemplate suggestion)
    {
        Suggestion = suggestion;

        CreateEntryNavigation = Navigation
            .Relative().Push<JournalEntryPageModel>()
            .WithIntent(new NewEntryFromTemplateIntent(suggestion));
    }
}
