/*
 * Names a journal entry to delete, optionally with a deletion time.
 */
using System;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.Journal;

public record JournalEntryDeleteRequest
{
	public required ObjectId Id { get; init; }

	public DateTime? DeletedAt { get; init; }
}
