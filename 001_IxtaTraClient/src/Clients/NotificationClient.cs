/*
 * Implements INotificationClient by forwarding each call as one request through the injected
 * IApiConnector, with paths from CareApiNotificationEndpoints. Listing uses GET and deserializes
 * into NotificationsResponse. Changing read state PATCHes an empty body to an id-specific path.
 * Device registration POSTs the caller's request as given.
 */
using MongoDB.Bson;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Responses.Notifications;
using IxtaTra.Client.Requests;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class NotificationClient : INotificationClient
{
    readonly IApiConnector _client;

    public NotificationClient(IApiConnector client)
    {
        _client = client;
    }

    public Task<NotificationsResponse> GetPaginatedAsync(int limit = 50, ObjectId? beforeNotificationId = null, CancellationToken cancellationToken = default)
    {
        // limit and beforeNotificationId pass through unchanged; nothing here checks the range, so
        // a zero or negative limit reaches the endpoint builder as is.
        return _client.GetAsync<NotificationsResponse>(CareApiNotificationEndpoints.GetPaginated(limit, beforeNotificationId), cancellationToken);
    }

    public Task<NotificationsResponse> GetAllUnreadAsync(CancellationToken cancellationToken = default)
    {
        return _client.GetAsync<NotificationsResponse>(CareApiNotificationEndpoints.GetAllUnread, cancellationToken);
    }

    public Task<NotificationsResponse> GetAllReadAsync(CancellationToken cancellationToken = default)
    {
        return _client.GetAsync<NotificationsResponse>(CareApiNotificationEndpoints.GetAllRead, cancellationToken);
    }

    public Task MarkReadAsync(ObjectId notificationId, CancellationToken cancellationToken = default)
    {
        // Uses the PatchAsync overload that returns no data; the id travels in the path and the
        // body is the shared EmptyRequest.
        return _client.PatchAsync(CareApiNotificationEndpoints.MarkRead(notificationId), EmptyRequest.Instance, cancellationToken);
    }

    public Task MarkUnreadAsync(ObjectId notificationId, CancellationToken cancellationToken = default)
    {
        // Same as MarkReadAsync except for the path.
        return _client.PatchAsync(CareApiNotificationEndpoints.MarkUnread(notificationId), EmptyRequest.Instance, cancellationToken);
    }

    public Task RegisterUserDeviceAsync(RegisterUserDeviceRequest request, CancellationToken cancellationToken = default)
    {
        return _client.PostAsync(CareApiNotificationEndpoints.RegisterUserDevice, request, cancellationToken);
    }
}
