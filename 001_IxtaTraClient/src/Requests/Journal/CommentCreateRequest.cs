/*
 * Data for adding a comment to a journal, with a body, file ids and tag ids.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.Journal;

public record CommentCreateRequest
{
	/// <summary>
	/// Nullable, so a request can leave the id unset.
	/// </summary>
	public ObjectId? Id { get; set; }
	public required ObjectId JournalId { get; set; }
	public DateTime CreatedAt { get; init; }
	public string Body { get; init; }
	public IList<ObjectId> Files { get; init; }
	public IList<ObjectId> Tags { get; init; }
}
