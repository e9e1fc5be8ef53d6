/*
 * Fetches paged notification history and unread notifications, holds one pending push payload, and
 * registers or unregisters for remote notifications.
 */
using IxtaTra.Client.Models.Notifications;
using MongoDB.Bson;

namespace EvneTro.Services;

public interface INotificationService
{
    /// <summary>
    /// Paging takes an offset, a fetch count and an optional last item id.
    /// </summary>
    Task<IReadOnlyList<UserNotification>> GetNotificationHistory(int offset, int fetch, ObjectId? lastItemId, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<UserNotification>> GetUnreadNotifications(CancellationToken cancellationToken = default);

    PushNotificationData? PendingPushNotificationData { get; set; }

    Task ProcessPendingPushNotificationAsync();

    void RegisterForRemoteNotifications();

    void UnregisterForRemoteNotifications();
}
