using MongoDB.Bson;

namespace EvneTro.Services;

/// <summary>
/// Marks one notification read, or unread again when Read is false.
/// </summary>
[DeferredInvocationType("MarkNotification")]
public record MarkNotificationInvocation(ObjectId NotificationId, bool Read);
