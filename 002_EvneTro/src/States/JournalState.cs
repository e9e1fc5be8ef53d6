/*
 * Holds the user's journal entries and templates in memory, stores them in a local database, and
 * reconciles them with the remote journal service. The two synchronized source collections are
 * turned into observable streams in the constructor. Derived view collections are built from those
 * streams and recompute whenever a source or a trigger subject emits. InitializeAsync loads from
 * the database and then starts a sync. Saves and deletes write locally at once and queue deferred
 * invocations whose ids begin with "journal-{id}-", which the sync reads to keep local copies of
 * entries with pending work. One semaphore serializes syncing, visiting and local saves.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using IxtaTra.Client.Models.Journal;
using EvneTro.Constants;
using EvneTro.Data;
using EvneTro.Data.Journal;
using EvneTro.I18n;
using EvneTro.Services;
using EvneTro.ViewModels;
using EvneTro.ViewModels.Notifications;
using DevExpress.Data.Extensions;
using DevExpress.Utils;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using Sentry;

namespace EvneTro.States;

public class JournalState : ObservableObject, IJournalState, IDisposable
{
    private readonly IUnitOfWorkFactory<CareDbContext> _unitOfWorkFactory;
    private readonly IMapper _mapper;
    private readonly TimeProvider _timeProvider;
    private readonly IHub _sentryHub;
    private readonly IJournalService _journalService;
    private readonly INotificationState _notificationState;
    private readonly IDeferredProcedures _deferredProcedures;
    private readonly ILocalStorage _localStorage;
    private readonly IAuthenticationState _authState;
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Created in the constructor by NotificationSyncTrigger and disposed in Dispose.
    /// </summary>
    private readonly IDisposable _notificationSyncTriggerSubscription;

    /// <summary>
    /// Has a count of one and is not reentrant. Code already holding it, including through
    /// SyncRoot, must not call SyncJournalsAsync, VisitJournalAsync or any of the save methods,
    /// because each of these waits on it again.
    /// </summary>
    private readonly SemaphoreSlim _syncJournalsSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Re-emitting the same Random makes CombineLatest reshuffle the suggestions. Because a
    /// BehaviorSubject starts with a value, the pipeline emits as soon as templates arrive.
    /// </summary>
    private readonly BehaviorSubject<Random> _suggestionsRandomSubject = new(new Random());
    /// <summary>
    /// Re-runs the unread calculation for JournalEntries after a visit. A visit only changes a
    /// property, so the journal collection itself does not emit.
    /// </summary>
    private readonly BehaviorSubject<EventArgs> _journalVisitedSubject = new(EventArgs.Empty);

    /// <summary>
    /// The raw source lists. Every public collection is derived from these two and is never edited
    /// directly.
    /// </summary>
    private readonly SynchronizedObservableCollection<JournalTemplate> _templates = [];
    private readonly SynchronizedObservableCollection<JournalEntry> _journals = [];

    public JournalState(
        IUnitOfWorkFactory<CareDbContext> unitOfWorkFactory,
        IMapper mapper,
        TimeProvider timeProvider,
        IHub sentryHub,
        IJournalService journalService,
        INotificationState notificationState,
        IDeferredProcedures deferredProcedures,
        ILocalStorage localStorage,
        IAuthenticationState authState,
        IServiceProvider serviceProvider)
    {
        _unitOfWorkFactory = unitOfWorkFactory;
        _mapper = mapper;
        _timeProvider = timeProvider;
        _sentryHub = sentryHub;
        _journalService = journalService;
        _notificationState = notificationState;
        _deferredProcedures = deferredProcedures;
        _localStorage = localStorage;
        _authState = authState;
        _serviceProvider = serviceProvider;

        // Each stream is created once and shared by all the derived collections built below.
        var templatesObservable = _templates.ToObservableStream();
        var journalsObservable = _journals.ToObservableStream();

        _notificationSyncTriggerSubscription = NotificationSyncTrigger();
        Suggestions = CreateSuggestionsObservedCollection(templatesObservable, journalsObservable);
        CheckInTemplates = CreateCheckInTemplatesObservedCollection(templatesObservable);
        JournalEntries = CreateJournalEntriesObservedCollection(journalsObservable);
        ActiveSuggestionsTemplates = CreateActiveSuggestionsTemplatesObservedCollection(templatesObservable);
    }

    public SemaphoreSlim SyncRoot => _syncJournalsSemaphore;

    public IReadOnlySynchronizedObservableCollection<JournalEntryItemViewModel> JournalEntries { get; }

    public IReadOnlySynchronizedObservableCollection<JournalSuggestionItemViewModel> Suggestions { get; }

    public IReadOnlySynchronizedObservableCollection<JournalTemplate> CheckInTemplates { get; }

    public IReadOnlySynchronizedObservableCollection<JournalTemplate> ActiveSuggestionsTemplates { get; }

    public void RandomizeSuggestions()
    {
        // Re-emits the current Random. The suggestions pipeline then calls Shuffle again, which
        // draws new values from the generator, so each call gives a new order.
        _suggestionsRandomSubject.OnNext(_suggestionsRandomSubject.Value);
    }

    public async Task InitializeAsync(ObjectId userId)
    {
        // A single unit of work serves the entry read, the owner check and the template read.
        using var unitOfWork = _unitOfWorkFactory.Create();

        var entities = await unitOfWork.ReadAsync(db => db.Query<JournalEntryEntity>());

        // Security check on database records.
        if (entities.Exists(entity => entity.OwnerId != userId))
        {
            // When any stored entry has a different owner, several things happen. The Sentry scope
            // is tagged with the user id and only the offending entry ids. The stored user id is
            // removed and the user is logged out, if the auth state is also a service. An alert is
            // shown, and the method returns before templates are read or either collection is
            // filled.
            _sentryHub.ConfigureScope(scope =>
            {
                scope.TransactionName = SentryConfig.SecurityIssueTransactionName;
                var unauthorizedEntities = entities.Where(entity => entity.OwnerId != userId).ToList();
                scope.Contexts["Journal-Info"] = new
                {
                    CurrentUserId = userId.ToString(),
                    UnauthorisedId = unauthorizedEntities.Select(entity => entity.Id.ToString()),
                };
            });
            SecureStorage.Default.Remove("user_id");
            (_authState as IAuthenticationService)?.Logout();
            // The alert is posted to the main thread because this code may resume on another
            // thread after the awaits.
            MainThread.BeginInvokeOnMainThread(() =>
                MessageBox.Default.ShowMessage(Texts.SecurityErrorAlertMessage, Texts.AppName));
            return;
        }

        var templates = await unitOfWork.ReadAsync(db => db.Query<JournalTemplateEntity>());

        // ResetWith replaces the whole contents, so the derived collections rebuild once per list
        // rather than once per item.
        _journals.ResetWith(entities.Select(entity => _mapper.Map<JournalEntry>(entity)));
        _templates.ResetWith(templates.Select(entity => _mapper.Map<JournalTemplate>(entity)));

        // The sync is started and not awaited, so initialization finishes after the local load.
        // Errors inside the sync are caught and reported there.
        SyncJournalsAsync();
    }

    public void Reset()
    {
        // Clears memory only. The database and the stored sync date are left as they are.
        _templates.Clear();
        _journals.Clear();
    }

    public async Task SyncJournalsAsync()
    {
        await _syncJournalsSemaphore.WaitAsync();
        try
        {
            // Providers are reloaded before the entries are told to refresh their provider
            // bindings.
            await _authState.ReloadAssociatedProvidersAsync();

            // DevExpress lookup editors may set the provider id to an old id. This is a hack to make sure the provider id is set to the correct id.
            foreach (var entry in JournalEntries)
            {
                entry.NotifyProvidersChanged();
            }

            // The pending invocation ids are snapshotted before the fetch. Both the database merge
            // and the in-memory merge below check against this same list.
            var pendingInvocationIds =
                _deferredProcedures.PendingInvocations.Select(i => i.InvocationId).ToArray();

            // This is null until a sync has been stored, and it is passed to the service
            // unchanged.
            var lastSyncDate = _localStorage.Get<DateTime?>(LocalStorageKeys.JournalSyncDate, null);
            // The time is taken before the request, so the stored sync date never lies after the
            // moment the fetch began.
            var syncAt = _timeProvider.GetUtcNow().DateTime;
            var updatedJournals = await _journalService.GetJournalEntriesByOwnerIdAsync(lastSyncDate);
            // An empty result still advances the sync date.
            if (updatedJournals.Count == 0)
            {
                _localStorage.Set(LocalStorageKeys.JournalSyncDate, syncAt);
                return;
            }

            using var unitOfWork = _unitOfWorkFactory.Create();

            var updatedJournalIds = updatedJournals.Select(j => j.Id).ToHashSet();
            // Only the id and the two timestamps are read from the local rows that match the
            // fetched ids. They are keyed by id for lookup.
            var storedJournals = (await unitOfWork.ReadAsync(db => db.Query<JournalEntryEntity>()
                    .Where(j => updatedJournalIds.Contains(j.Id))
                    .Select(j => new
                    {
                        j.Id,
                        j.VisitedAt,
                        j.UpdatedAt
                    })))
                .ToDictionary(k => k.Id);

            // This mapping is lazy and runs once per item inside the loop.
            var savedJournalsEntities = updatedJournals.Select(j => _mapper.Map<JournalEntryEntity>(j));

            foreach (var journalEntity in savedJournalsEntities)
            {
                // Several cases follow. A known entry is overwritten only when the server copy is
                // newer and no invocation id starts with "journal-{id}-". For example, stored
                // 10:00 and server 10:05 with "journal-X-update" pending means the row is skipped.
                // Entries not stored locally are always added.
                if (storedJournals.TryGetValue(journalEntity.Id, out var stored))
                {
                    // Skip if there is an operation pending for update for this journal.
                    if (journalEntity.UpdatedAt > stored.UpdatedAt &&
                        !pendingInvocationIds.Any(invocationId => invocationId.StartsWith($"journal-{journalEntity.Id}-")))
                    {
                        // The local visit date is copied over, because the visit date on the
                        // mapped server copy would otherwise replace it.
                        journalEntity.VisitedAt = stored.VisitedAt;
                        unitOfWork.Update(journalEntity);
                    }
                }
                else
                {
                    unitOfWork.Add(journalEntity);
                }
            }

            // The sync date is stored only after the save succeeds. If the save throws, the catch
            // skips it and the next sync asks for the same range again.
            await unitOfWork.SaveChangesAsync();
            _localStorage.Set(LocalStorageKeys.JournalSyncDate, syncAt);

            // Unlike the database merge, this step does not compare UpdatedAt. Any in-memory entry
            // without a pending invocation is replaced by the server copy.
            foreach (var journal in updatedJournals)
            {
                var index = _journals.FindIndex(j => j.Id == journal.Id);
                if (index >= 0)
                {
                    // As in the database above, an entry with a pending update keeps its local copy.
                    if (pendingInvocationIds.Any(invocationId => invocationId.StartsWith($"journal-{journal.Id}-")))
                    {
                        continue;
                    }

                    journal.VisitedAt = _journals[index].VisitedAt;
                    // Assigning by index raises a replace change, which rebuilds JournalEntries
                    // and the suggestions.
                    _journals[index] = journal;
                }
                else
                {
                    _journals.Add(journal);
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are reported and swallowed, so callers always see the task complete.
            _sentryHub.CaptureException(ex);
        }
        finally
        {
            _syncJournalsSemaphore.Release();
        }
    }

    /// <summary>
    /// This method does not take the semaphore and always asks the service for the entry.
    /// JournalEntries skips entries with DeletedAt set, so for a deleted entry the local copy is
    /// treated as missing.
    /// </summary>
    public async Task<JournalEntryWithFiles?> GetJournalAsync(ObjectId journalId)
    {
        var storedJournal = JournalEntries.FirstOrDefault(je => je.Entry.Id == journalId);

        var remoteJournal = await _journalService.GetJournalEntryAsync(journalId);
        // The remote copy wins when it is newer, or when there is no local copy (compared against
        // MinValue). For example, local 09:00 and remote 09:30 returns the remote entry carrying
        // the local visit date.
        if (remoteJournal != null && remoteJournal.UpdatedAt > (storedJournal?.Entry.UpdatedAt ?? DateTime.MinValue))
        {
            // Transfer the visited date from the stored journal to the remote 
            // so that it is not lost when the journal is synced later on
            if (storedJournal != null)
            {
                remoteJournal.VisitedAt = storedJournal.Entry.VisitedAt;
            }

            return remoteJournal;
        }


        // Reached when the remote copy is missing or not newer. With no local copy either, there
        // is nothing to return.
        if (storedJournal == null)
        {
            return null;
        }

        var journalWithFiles = _mapper.Map<JournalEntryWithFiles>(storedJournal.Entry);
        var remoteFiles = (remoteJournal?.FileUrls ?? []).ToDictionary(fileUrl => fileUrl.Id);
        // The local file ids are paired with the remote URLs by id. For example, local files [A,
        // B] with a remote URL only for A give [A with its URL, B with null]. No local file list
        // gives an empty list.
        journalWithFiles.FileUrls = journalWithFiles.Content.Files?.Select(fileId =>
            remoteFiles.TryGetValue(fileId, out var fileUrl) ? fileUrl : new JournalFile(fileId, null)).ToList() ?? [];
        return journalWithFiles;
    }

    public async Task VisitJournalAsync(ObjectId journalId, DateTime visitedAt)
    {
        // Synchronize to make sure we don't update journals to be saved.
        await _syncJournalsSemaphore.WaitAsync();
        try
        {
            var entry = JournalEntries.FirstOrDefault(j => j.Entry.Id == journalId)?.Entry;
            // An unknown entry, or an unchanged visit date, skips the database write entirely.
            if (entry == null || entry.VisitedAt == visitedAt)
            {
                return;
            }

            using var unitOfWork = _unitOfWorkFactory.Create();
            // This is a stub entity that carries only the id and the visit date.
            var entity = new JournalEntryEntity
            {
                Id = journalId,
                CreatedAt = default,
                UpdatedAt = default,
                OwnerId = default,
                Content = null!,
                VisitedAt = visitedAt
            };
            // With Entity Framework Core, attaching the stub and marking only VisitedAt as
            // modified makes the save update that single column. The default values on the stub
            // are not written.
            unitOfWork.Attach(entity);
            unitOfWork.Entry(entity)
                .Property(j => j.VisitedAt).IsModified = true;
            await unitOfWork.SaveChangesAsync();

            // Memory is changed only after the database save succeeds. The subject then re-flags
            // unread entries.
            entry.VisitedAt = visitedAt;
            _journalVisitedSubject.OnNext(EventArgs.Empty);
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }
        finally
        {
            _syncJournalsSemaphore.Release();
        }
    }

    public async Task SaveJournalAsync(JournalEntry journal)
    {
        // The local save runs first. Its result decides whether a create or an update invocation
        // is queued, based on whether the entry was already in memory.
        var action = await DoSaveJournalAsync(journal);

        if (action == SaveAction.Add)
        {
            var createInvocation = new CreateJournalEntryInvocation
            {
                Id = journal.Id,
                Title = journal.Content.Title,
                Body = journal.Content.Body,
                Files = journal.Content.Files,
                CreatedAt = journal.CreatedAt,
                SharedWith = journal.SharedWith,
                Status = journal.EntryStatus.ToString(),
                TemplateFeedback = journal.TemplateFeedback
            };

            await _deferredProcedures.EnqueueAsync(
                new InvocationTrigger(createInvocation, string.Format(Texts.SaveJournalEntryOperation, journal.Content.Title),
                    GetCreateInvocationId(journal.Id)));
        }
        else
        {
            var updateInvocation = new UpdateJournalEntryInvocation
            {
                Id = journal.Id,
                Title = journal.Content.Title,
                Body = journal.Content.Body,
                Files = journal.Content.Files,
                ContentUpdatedAt = journal.Content.UpdatedAt,
                UpdatedAt = journal.UpdatedAt,
                SharedWith = journal.SharedWith,
                Status = journal.EntryStatus.ToString(),
                TemplateFeedback = journal.TemplateFeedback
            };

            // The update trigger also passes the entry's create invocation id, linking this update
            // to that create.
            await _deferredProcedures.EnqueueAsync(
                new InvocationTrigger(updateInvocation, string.Format(Texts.SaveJournalEntryOperation, journal.Content.Title),
                    GetUpdateInvocationId(journal.Id), null, [GetCreateInvocationId(journal.Id)]));
        }
    }

    /// <summary>
    /// This is a soft delete. The entry stays in the source list with DeletedAt set, which
    /// JournalEntries filters out, and a delete invocation is queued.
    /// </summary>
    public async Task DeleteJournalAsync(JournalEntry entry)
    {
        // The chained assignment gives DeletedAt and UpdatedAt the same instant.
        entry.DeletedAt = entry.UpdatedAt = _timeProvider.GetUtcNow().DateTime;
        await DoSaveJournalAsync(entry);

        var invocation = new DeleteJournalEntryInvocation
        {
            Id = entry.Id,
            DeletedAt = entry.DeletedAt
        };
        await _deferredProcedures.EnqueueAsync(
            new InvocationTrigger(invocation, string.Format(Texts.DeleteJournalEntryOperation, entry.Content.Title),
                GetDeleteInvocationId(entry.Id)));
    }

    public async Task<bool> ShareJournalAsync(JournalEntry journalEntry, ObjectId[] sharedWith, DateTime sharedOn)
    {
        // The service is called first. The entry and the local store change only when it reports
        // success; otherwise false is returned and the entry is untouched.
        if (await _journalService.ShareJournalEntryAsync(journalEntry.Id, sharedWith, sharedOn))
        {
            journalEntry.SharedWith = SequenceEquatableImmutableList.Create(sharedWith);
            journalEntry.SharedOn = sharedOn;
            await DoSaveJournalAsync(journalEntry);
            return true;
        }

        return false;
    }

    public async Task<bool> SaveJournalCommentAsync(Comment comment, JournalEntry entry)
    {
        if (await _journalService.CreateCommentAsync(comment.Id,
                entry.Id,
                comment.Body,
                comment.Files?.ToArray(),
                comment.Tags?.ToArray(),
                comment.CreatedAt))
        {
            // Setting UpdatedAt to the comment time moves the entry to the top of JournalEntries,
            // which is sorted by UpdatedAt in descending order.
            entry.CommentCount++;
            entry.UpdatedAt = comment.CreatedAt;
            await DoSaveJournalAsync(entry);
            return true;
        }

        return false;
    }

    public async Task<bool> DeleteJournalCommentAsync(Comment comment, JournalEntry entry)
    {
        // The comment's own deletion time is used when set, so the same value goes to the service
        // and onto the entry.
        var deletedAt = comment.DeletedAt ?? _timeProvider.GetUtcNow().DateTime;
        if (await _journalService.DeleteCommentAsync(entry.Id, comment.Id, deletedAt))
        {
            entry.CommentCount--;
            entry.UpdatedAt = deletedAt;
            await DoSaveJournalAsync(entry);
            return true;
        }

        return false;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Called with false, there is nothing unmanaged to release.
        if (!disposing)
        {
            return;
        }

        // The casts hold because the constructor assigns each property an ObservedCollection.
        _notificationSyncTriggerSubscription.Dispose();
        _suggestionsRandomSubject.Dispose();
        ((ObservedCollection<JournalSuggestionItemViewModel>)Suggestions).Dispose();
        ((ObservedCollection<JournalEntryItemViewModel>)JournalEntries).Dispose();
        ((ObservedCollection<JournalTemplate>)CheckInTemplates).Dispose();
        ((ObservedCollection<JournalTemplate>)ActiveSuggestionsTemplates).Dispose();
    }

    /// <summary>
    /// Replaces the entry by id or appends it, in memory and in the database, while holding the
    /// semaphore. The action starts as Add and becomes Update only after an existing entry has been
    /// replaced and marked for update. If an exception is thrown before that point, Add is
    /// returned.
    /// </summary>
    private async Task<SaveAction> DoSaveJournalAsync(JournalEntry journal)
    {
        await _syncJournalsSemaphore.WaitAsync();
        var action = SaveAction.Add;
        try
        {
            var index = _journals.FindIndex(j => j.Id == journal.Id);
            using var unitOfWork = _unitOfWorkFactory.Create();
            var entity = _mapper.Map<JournalEntryEntity>(journal);
            if (index >= 0)
            {
                // Memory is updated before SaveChangesAsync runs.
                _journals[index] = journal;
                unitOfWork.Update(entity);
                action = SaveAction.Update;
            }
            else
            {
                _journals.Add(journal);
                unitOfWork.Add(entity);
            }

            await unitOfWork.SaveChangesAsync();
        }
        catch (Exception ex)
        {
            _sentryHub.CaptureException(ex);
        }
        finally
        {
            _syncJournalsSemaphore.Release();
        }

        return action;
    }

    private IDisposable NotificationSyncTrigger()
    {
        // A sync starts when the latest comment notification time changes. For example,
        // notifications at 10:00 and 10:05 give 10:05, and removing the 10:00 one changes nothing.
        // Removing the 10:05 one gives 10:00, and a new one at 10:10 gives 10:10; either change
        // triggers a sync. Having none gives MinValue, which is filtered out.
        return _notificationState.UnreadNotifications.ToObservableStream()
            .Select(unreadNotifications =>
                unreadNotifications.OfType<NewJournalCommentNotificationViewModel>()
                    .MaxOrDefault(n => n.CreatedAt, DateTime.MinValue))
            .Where(maxNotificationTime => maxNotificationTime != DateTime.MinValue)
            .DistinctUntilChanged()
            .Subscribe(_ => { SyncJournalsAsync(); });
    }

    private ObservedCollection<JournalSuggestionItemViewModel> CreateSuggestionsObservedCollection(
        IObservable<IReadOnlyList<JournalTemplate>> templatesObservable,
        IObservable<IReadOnlyList<JournalEntry>> journalsObservable)
    {
        // Keeps the non-archived journal templates and reshuffles them whenever templates or the
        // Random emit. Unused templates are then put first, up to ten in total.
        return templatesObservable.Select(templates =>
                templates.Where(t => t?.Type == TemplateType.Journal && t.ArchivedAt == null).ToArray())
            .CombineLatest(_suggestionsRandomSubject,
                (suggestions, random) =>
                {
                    // The copy keeps Shuffle from reordering the array that CombineLatest holds as
                    // its latest template value.
                    var result = suggestions.ToArray();
                    random.Shuffle(result);
                    return result;
                })
            // Prioritize templates that the user has not used yet
            .CombineLatest(journalsObservable,
                (suggestions, journals) =>
                {
                    // A template counts as used when any entry, deleted ones included, has
                    // feedback for it and is not shared with anyone.
                    var usedSuggestions = journals
                        .Where(j => j.TemplateFeedback?.TemplateId != null &&
                                    (j.SharedWith == null || j.SharedWith.Count == 0))
                        .Select(j => j.TemplateFeedback!.TemplateId)
                        .ToHashSet();

                    var filteredSuggestions = suggestions.Where(s => !usedSuggestions.Contains(s.Id));
                    var notUsedCount = suggestions.Count(s => !usedSuggestions.Contains(s.Id));

                    // When fewer than ten are unused, used ones fill the gap in shuffled order.
                    // For example, 14 templates with 6 used leaves 8 unused, so 2 used ones are
                    // added. With only 3 templates, all unused, the result is 3.
                    if (notUsedCount < 10)
                    {
                        // If there are not enough templates that the user has not used, we randomly add some that have been used.
                        var takeMore = 10 - notUsedCount;
                        filteredSuggestions = filteredSuggestions.Concat(
                            suggestions.Where(s => usedSuggestions.Contains(s.Id))
                                .Take(takeMore));
                    }
                    else
                    {
                        filteredSuggestions = filteredSuggestions.Take(10);
                    }

                    return filteredSuggestions.Select(t => new JournalSuggestionItemViewModel(t)).ToArray();
                })
            .ToObservedCollection();
    }

    private ObservedCollection<JournalEntryItemViewModel> CreateJournalEntriesObservedCollection(
        IObservable<IReadOnlyList<JournalEntry>> journalsObservable)
    {
        // Maps each journal id to its newest comment notification time. Grouping makes the ids
        // unique for ToDictionary. The set comparer drops emissions whose contents did not change.
        var unreadNotificationsObservable = _notificationState.UnreadNotifications.ToObservableStream()
            .Select(notifications =>
                notifications
                    .OfType<NewJournalCommentNotificationViewModel>()
                    .GroupBy(n => n.JournalEntry.Id)
                    .Select(g => (Id: g.Key, DateTime: g.Max(n => n.CreatedAt)))
                    .ToHashSet())
            .DistinctUntilChanged(new HashSetEqualityComparer<(ObjectId Id, DateTime DateTime)>())
            .Select(h => h.ToDictionary(n => n.Id));

        // Each journal change builds new view models for every non-deleted entry, newest UpdatedAt
        // first.
        return journalsObservable.Select(journals =>
                    journals
                        .Where(journal => journal.DeletedAt == null)
                        .OrderByDescending(journal => journal.UpdatedAt)
                        .Select(journal => ActivatorUtilities.CreateInstance<JournalEntryItemViewModel>(_serviceProvider, journal))
                        .ToArray())
            .CombineLatest(unreadNotificationsObservable, _journalVisitedSubject,
                (journals, unreadNotifications, _) =>
                {
                    // Mark as unread if there is a newer notification than the visited date
                    foreach (var journal in journals)
                    {
                        // An entry is unread when a notification is newer than its visit date, and
                        // a missing visit date counts as MinValue. For example, visited 09:00 with
                        // a notification at 09:30 is unread. After a visit at 10:00, the visited
                        // subject re-runs this loop and clears the flag.
                        journal.IsUnread = unreadNotifications.TryGetValue(journal.Entry.Id, out var n)
                                           && (journal.Entry.VisitedAt ?? DateTime.MinValue) < n.DateTime;
                    }

                    return journals;
                })
            .ToObservedCollection();
    }

    private static ObservedCollection<JournalTemplate> CreateCheckInTemplatesObservedCollection(
        IObservable<IReadOnlyList<JournalTemplate>> templatesObservable)
    {
        // Keeps the non-archived chat templates in their source order.
        return templatesObservable.Select(templates =>
                templates.Where(t => t?.Type == TemplateType.Chat && t.ArchivedAt == null).ToArray())
            .ToObservedCollection();
    }

    private static ObservedCollection<JournalTemplate> CreateActiveSuggestionsTemplatesObservedCollection(
        IObservable<IReadOnlyList<JournalTemplate>> templatesObservable)
    {
        // Uses the same filter as the suggestions but without shuffling or a limit, ordered by
        // title.
        return templatesObservable.Select(templates =>
                templates.Where(t => t?.Type == TemplateType.Journal && t.ArchivedAt == null).OrderBy(t => t.Title)
                    .ToArray())
            .ToObservedCollection();
    }

    /// <summary>
    /// All three ids share the prefix "journal-{id}-", which the sync matches with StartsWith to
    /// find pending work for an entry.
    /// </summary>
    private static string GetCreateInvocationId(ObjectId journalId)
    {
        return $"journal-{journalId}-create";
    }

    private static string GetUpdateInvocationId(ObjectId journalId)
    {
        return $"journal-{journalId}-update";
    }

    private static string GetDeleteInvocationId(ObjectId journalId)
    {
        return $"journal-{journalId}-delete";
    }

    /// <summary>
    /// Returned by DoSaveJournalAsync to choose between the create and update invocations.
    /// </summary>
    private enum SaveAction
    {
        Add,
        Update
    }
}
