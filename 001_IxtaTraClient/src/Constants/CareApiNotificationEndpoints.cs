/*
 * Routes for reading, marking and paging notifications, and for registering a device.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Constants;

public static class CareApiNotificationEndpoints
{
    public const string GetAllUnread = "/notifications/unread";
    public const string GetAllRead = "/notifications/read";
    public const string RegisterUserDevice = "/notifications/register-user-device";

    public static string MarkRead(ObjectId notificationId) => $"/notifications/read/{notificationId}";

    public static string MarkUnread(ObjectId notificationId) => $"/notifications/unread/{notificationId}";

    /// <summary>
    /// Cursor paging: with no cursor, limit 20 gives /notifications?limit=20. A cursor id X adds
    /// &amp;beforeNotificationId=X. The limit is passed through unchecked.
    /// </summary>
    public static string GetPaginated(int limit, ObjectId? beforeNotificationId)
    {
        if (beforeNotificationId == null)
        {
            return $"/notifications?limit={limit}";
        }

        return $"/notifications?limit={limit}&beforeNotificationId={beforeNotificationId}";
    }
}
