/*
 * Exposes an async command that creates a journal entry from a tapped suggestion.
 */
using CommunityToolkit.Mvvm.Input;

namespace EvneTro.ViewModels
{
    public interface IJournalSuggestionItemTapHandler
    {
        IAsyncRelayCommand<JournalSuggestionItemViewModel> CreateJournalEntryFromSuggestionCommand { get; }
    }
}
