/*
 * Holds shared in-app journal state: observable collections of entries, suggestions and templates,
 * plus operations that initialize for a user, sync, load, save, delete, share and comment.
 * SyncRoot exposes a SemaphoreSlim that callers can hold to serialize work on this state.
 */
using IxtaTra.Client.Models.Journal;
using EvneTro.ViewModels;
using MongoDB.Bson;
using System.ComponentModel;

namespace EvneTro.States;

public interface IJournalState : INotifyPropertyChanged
{
    SemaphoreSlim SyncRoot { get; }

    IReadOnlySynchronizedObservableCollection<JournalEntryItemViewModel> JournalEntries { get; }

    IReadOnlySynchronizedObservableCollection<JournalSuggestionItemViewModel> Suggestions { get; }

    IReadOnlySynchronizedObservableCollection<JournalTemplate> CheckInTemplates { get; }

    IReadOnlySynchronizedObservableCollection<JournalTemplate> ActiveSuggestionsTemplates { get; }

    void RandomizeSuggestions();

    Task SyncJournalsAsync();

    Task InitializeAsync(ObjectId userId);

    Task VisitJournalAsync(ObjectId journalId, DateTime visitedAt);

    void Reset();

    Task<JournalEntryWithFiles> GetJournalAsync(ObjectId journalId);

    Task SaveJournalAsync(JournalEntry journal);

    Task DeleteJournalAsync(JournalEntry entry);

    /// <summary>
    /// Sharing and comment operations report success as a bool, unlike save and delete.
    /// </summary>
    Task<bool> ShareJournalAsync(JournalEntry journalEntry, ObjectId[] sharedWith, DateTime sharedOn);

    Task<bool> DeleteJournalCommentAsync(Comment comment, JournalEntry entry);

    Task<bool> SaveJournalCommentAsync(Comment comment, JournalEntry entry);
}
