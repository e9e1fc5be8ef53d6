/*
 * Exposes whether any journal entry is unread as a bindable flag. The flag is recomputed from the
 * shared journal state once at construction and again on every change to its entry collection.
 */
using System.Reactive.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using EvneTro.States;

namespace EvneTro;

public partial class AppShellViewModel : ObservableObject
{
    [ObservableProperty]
    private bool _hasJournalNotifications;
    private readonly IJournalState _journalState;

    public AppShellViewModel(IJournalState journalState)
    {
        _journalState = journalState;

        journalState.JournalEntries.CollectionChanged += JournalEntriesOnCollectionChanged;
        // Sets the initial value, since entries already present raise no change event.
        UpdateUnreadNotificationsFlags();
    }

    void JournalEntriesOnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        UpdateUnreadNotificationsFlags();
    }

    private void UpdateUnreadNotificationsFlags()
    {
        HasJournalNotifications = _journalState.JournalEntries.Any(j => j.IsUnread);
    }
}
