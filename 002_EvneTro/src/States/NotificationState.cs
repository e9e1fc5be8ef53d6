/*
 * Holds the unread list and the paged history of notifications, each filled by a loader that
 * converts server notifications to view models. MarkNotificationAsync updates both lists in place
 * and only then queues the server call, so the UI shows the mark before the server has it. Reset
 * empties both lists.
 */
using IxtaTra.Client.Models.Notifications;
using EvneTro.Services;
using EvneTro.ViewModels;
using EvneTro.ViewModels.Notifications;

namespace EvneTro.States;

/// <summary>
/// Marks are applied here at once and reach the server through the deferred procedures, where a
/// later mark of the same notification replaces an earlier one still queued.
/// </summary>
public sealed class NotificationState : INotificationState
{
    private const int HistoryPageSize = 20;

    private readonly IDeferredProcedures _deferredProcedures;
    private readonly TimeProvider _timeProvider;

    public NotificationState(INotificationService notificationService, IDeferredProcedures deferredProcedures, TimeProvider timeProvider)
    {
        _deferredProcedures = deferredProcedures;
        _timeProvider = timeProvider;
        UnreadNotifications = new RemoteObservableCollection<NotificationViewModel>(async () =>
            ToViewModels(await notificationService.GetUnreadNotifications()));
        // History loads 20 items at a time. The loader receives the offset, the page size and the
        // id of the last loaded item.
        NotificationHistory = new RemotePaginatedObservableCollection<NotificationViewModel>(async (offset, fetch, last) =>
            ToViewModels(await notificationService.GetNotificationHistory(offset, fetch, last?.Id)), HistoryPageSize);
    }

    public RemoteObservableCollection<NotificationViewModel> UnreadNotifications { get; }

    public RemotePaginatedObservableCollection<NotificationViewModel> NotificationHistory { get; }

    public async Task MarkNotificationAsync(NotificationViewModel notification, bool read)
    {
        // Marking read stamps the current UTC time, and marking unread clears the timestamp.
        DateTime? viewedAt = read ? _timeProvider.GetUtcNow().UtcDateTime : null;
        // Append covers the passed instance even when it is not in the loaded history. Every
        // history item with the same id is updated too.
        foreach (var item in NotificationHistory.Append(notification).Where(n => n.Id == notification.Id))
        {
            item.ViewedAt = viewedAt;
        }

        var unreadIndex = UnreadNotifications.FindIndex(n => n.Id == notification.Id);
        // Marking read removes the item from the unread list. Marking unread puts it at the top
        // only when it is missing, so repeated marks never add duplicates.
        if (read && unreadIndex >= 0)
        {
            UnreadNotifications.RemoveAt(unreadIndex);
        }
        else if (!read && unreadIndex < 0)
        {
            UnreadNotifications.Insert(0, notification);
        }

        // The invocation id depends only on the notification and not on read, which lets a later
        // opposite mark replace a queued one.
        await _deferredProcedures.EnqueueAsync(new InvocationTrigger(new MarkNotificationInvocation(notification.Id, read),
            read ? "Mark notification as read" : "Mark notification as unread", $"notification-{notification.Id}-mark"));
    }

    public void Reset()
    {
        UnreadNotifications.Clear();
        NotificationHistory.Clear();
    }

    private static IEnumerable<NotificationViewModel> ToViewModels(IEnumerable<UserNotification> notifications)
    {
        // Notifications that ToViewModel rejects are dropped, and ToList materializes the result
        // inside the loader call.
        return notifications.Select(ToViewModel).OfType<NotificationViewModel>().ToList();
    }

    private static NotificationViewModel? ToViewModel(UserNotification notification)
    {
        // Each type needs its payload. For example, a NewJournalComment without a comment or an
        // entry yields null, and any unlisted type also yields null.
        return notification switch
        {
            { Type: NotificationType.NewJournalComment, JournalComment: { } comment, JournalEntry: { } entry } =>
                new NewJournalCommentNotificationViewModel
                {
                    Id = notification.Id, CreatedAt = notification.CreatedAt, Type = notification.Type,
                    ViewedAt = notification.ViewedAt, JournalComment = comment, JournalEntry = entry
                },
            { Type: NotificationType.LessonAssigned, Lesson: { } lesson } =>
                new LessonAssignedNotificationViewModel
                {
                    Id = notification.Id, CreatedAt = notification.CreatedAt, Type = notification.Type,
                    ViewedAt = notification.ViewedAt, Lesson = lesson
                },
            { Type: NotificationType.ModuleAssigned, Lesson: { } module } =>
                new ModuleAssignedNotificationViewModel
                {
                    Id = notification.Id, CreatedAt = notification.CreatedAt, Type = notification.Type,
                    ViewedAt = notification.ViewedAt, Lesson = module
                },
            _ => null
        };
    }
}
