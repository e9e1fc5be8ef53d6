/*
 * Init-only record naming a comment, its journal and a deletion time.
 */
using System;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.Journal;

public record CommentDeleteRequest
{
	public DateTime DeletedAt { get; init; }
	public ObjectId CommentId { get; init; }
	public ObjectId JournalId { get; init; }
}
