/*
 * Lists the journal state's active suggestion templates. When one is chosen, this page is replaced
 * by a new journal entry page that starts from that template.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxtaTra.Client.Models.Journal;
using EvneTro.Models.Journal;
using EvneTro.Pages.Journal;
using EvneTro.States;
using EvneTro.ViewModels;
using Nalu;

namespace EvneTro.PageModels.Journal;

public sealed partial class JournalSuggestionsPageModel : ObservableObject
{
    private INavigationService _navigationService;
    private IJournalState _journalState;

    public JournalSuggestionsPageModel(
        INavigationService navigationService,
        IJournalState journalState
    )
    {
        _navigationService = navigationService;
        _journalState = journalState;
    }

    /// <summary>
    /// Reads through to the shared state each time it is accessed, so the bound list is the state's
    /// own collection.
    /// </summary>
    public IReadOnlySynchronizedObservableCollection<JournalTemplate> JournalSuggestions =>
        _journalState.ActiveSuggestionsTemplates;

    /// <summary>
    /// Pop runs before Push, so the entry page replaces this page and going back skips the
    /// suggestions list.
    /// </summary>
    [RelayCommand]
    private async Task NavigateToJournalEntryUsingTemplate(JournalTemplate suggestionItem) =>
        await _navigationService.GoToAsync(
            Navigation
                .Relative()
                .Pop()
                .Push<JournalEntryPage>()
                .WithIntent(new NewEntryFromTemplateIntent(suggestionItem))
        );
}
