/*
 * Backs the journal page by exposing the shared journal state for binding and turning commands
 * into relative navigations. Each navigation pushes either the entry page or the suggestions page,
 * and the entry page receives an intent that says whether to start from a template or load an
 * existing entry. Syncing goes through the journal state.
 */
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Models.Journal;
using EvneTro.States;
using EvneTro.ViewModels;
using Nalu;

namespace EvneTro.PageModels.Journal;

public sealed partial class JournalPageModel : ObservableObject, IJournalSuggestionItemTapHandler
{
    private readonly INavigationService _navigationService;

    public JournalPageModel(IJournalState journalState, INavigationService navigationService)
    {
        JournalState = journalState;
        _navigationService = navigationService;
    }

    public IJournalState JournalState { get; }

    [ObservableProperty]
    private bool _isUpdatingJournalEntries;

    [RelayCommand]
    public async Task UpdateJournalEntriesAsync()
    {
        // The refresh flag is cleared only after the sync completes, so a bound refresh indicator
        // stays visible while syncing.
        await JournalState.SyncJournalsAsync();
        IsUpdatingJournalEntries = false;
    }

    /// <summary>
    /// Concurrent runs are allowed, so rapid taps on several suggestions can each start their own
    /// push.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = true)]
    public Task CreateJournalEntryFromSuggestionAsync(JournalSuggestionItemViewModel suggestion) =>
        _navigationService.GoToAsync(
            Navigation.Relative().Push<JournalEntryPageModel>()
                .WithIntent(new NewEntryFromTemplateIntent(suggestion.Suggestion))
        );

    [RelayCommand]
    public async Task CreateJournalCheckinEntry()
    {
        // Uses the first check-in template; if there is none, the command returns without
        // navigating.
        var checkinTemplate = JournalState.CheckInTemplates.FirstOrDefault();
        if (checkinTemplate != null)
        {
            await _navigationService.GoToAsync(
                Navigation.Relative().Push<JournalEntryPageModel>()
                    .WithIntent(new NewEntryFromTemplateIntent(checkinTemplate))
            );
        }
    }

    [RelayCommand]
    public async Task ViewAllJournalSuggestionsAsync() =>
        await _navigationService.GoToAsync(
            Navigation.Relative().Push<JournalSuggestionsPageModel>()
        );

    [RelayCommand]
    public async Task NavigateToJournalEntryAsync() =>
        await _navigationService.GoToAsync(
            Navigation.Relative().Push<Pages.Journal.JournalEntryPage>()
                .WithIntent(new LoadEntryIntent(MongoDB.Bson.ObjectId.Empty))
        );
}
