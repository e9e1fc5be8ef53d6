using IxtaTra.Client.Models.Notifications;
using MongoDB.Bson;
using Plugin.Firebase.CloudMessaging;

namespace EvneTro.Extensions;

public static class FCMNotificationExtensions
{
    /// <summary>
    /// Reads a notification type from the push data by its name in any case, as in its wire value "lessonAssigned".
    /// </summary>
    public static bool TryGetNotificationType(this FCMNotification notification, string key, out NotificationType type)
    {
        type = default;
        return notification.Data.TryGetValue(key, out var value)
               && Enum.TryParse(value, ignoreCase: true, out type)
               && Enum.IsDefined(type);
    }

    public static bool TryGetObjectId(this FCMNotification notification, string key, out ObjectId id)
    {
        id = ObjectId.Empty;
        return notification.Data.TryGetValue(key, out var value) && ObjectId.TryParse(value, out id);
    }
}
