/*
 * One notification whose id, type and creation time must be set at initialization, with optional
 * typed payloads.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Notifications;

public sealed record UserNotification
{
    public required ObjectId Id { get; init; }
    public required NotificationType Type { get; init; }
    public required DateTime CreatedAt { get; init; }
    public DateTime? ViewedAt { get; init; }
    /// <summary>
    /// The payloads are separate nullable properties, so several or none may be set at once.
    /// </summary>
    public JournalCommentNotification? JournalComment { get; init; }
    public JournalEntryNotification? JournalEntry { get; init; }
    public LessonNotification? Lesson { get; init; }
}
