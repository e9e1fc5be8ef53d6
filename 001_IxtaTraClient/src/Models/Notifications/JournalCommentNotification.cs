/*
 * Immutable payload for a journal comment: its text and author, by ObjectId and name.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Notifications;

public sealed record JournalCommentNotification(
    ObjectId Id,
    ObjectId AuthorId,
    string Author,
    string Comment
);
