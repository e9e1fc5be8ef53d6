/*
 * Contract for reading notifications page by page or by read state, toggling one notification's
 * read flag, and registering the user's device.
 */
using MongoDB.Bson;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Responses.Notifications;
using IxtaTra.Client.Requests;

namespace IxtaTra.Client.Clients;

public interface INotificationClient{
    /// <summary>
    /// Defaults are a limit of 50 and a null beforeNotificationId, both forwarded to the paginated
    /// endpoint builder.
    /// </summary>
    Task<NotificationsResponse> GetPaginatedAsync(int limit = 50, ObjectId? beforeNotificationId = null, CancellationToken cancellationToken = default);
    Task<NotificationsResponse> GetAllUnreadAsync(CancellationToken cancellationToken = default);
    Task<NotificationsResponse> GetAllReadAsync(CancellationToken cancellationToken = default);
    Task MarkReadAsync(ObjectId notificationId, CancellationToken cancellationToken = default);
    Task MarkUnreadAsync(ObjectId notificationId, CancellationToken cancellationToken = default);
    Task RegisterUserDeviceAsync(RegisterUserDeviceRequest request, CancellationToken cancellationToken = default);
}
