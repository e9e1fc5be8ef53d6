using IxtaTra.Client.Models.Notifications;
using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// A tapped push: what it is about, the id of that item, and the text shown in the notification.
/// </summary>
public sealed record PushNotificationData(NotificationType NotificationType, ObjectId Id, string Body);
