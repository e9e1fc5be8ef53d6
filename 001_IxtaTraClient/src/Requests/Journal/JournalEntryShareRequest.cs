/*
 * Journal entry id, share time and recipient ids, all required at initialization.
 */
using System;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.Journal;

public record JournalEntryShareRequest
{
	public required ObjectId Id { get; init; }
	public required DateTime SharedOn { get; init; }
	public required ObjectId[] SharedWith { get; init; }
}
