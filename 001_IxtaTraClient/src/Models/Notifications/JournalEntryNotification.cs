/*
 * Immutable payload identifying a journal entry by MongoDB ObjectId and title.
 */
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Notifications;

public sealed record JournalEntryNotification(ObjectId Id, string Title);
