using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Journal;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.Journal;

/// <summary>
/// A Journal Entry.
/// </summary>
[ExcludeFromCodeCoverage]
public record JournalEntryCreateRequest
{
	/// <summary>
	/// id.
	/// </summary>
	public ObjectId? Id { get; set; }

	/// <summary>
	/// created at.
	/// </summary>
	public DateTime CreatedAt { get; init; }

	/// <summary>
	/// title.
	/// </summary>
	public required string Title { get; init; }

	/// <summary>
	/// body.
	/// </summary>
	public string? Body { get; init; }

	/// <summary>
	/// progress status.
	/// </summary>
	public required string Status { get; init; }

	/// <summary>
	/// files.
	/// </summary>
	public IList<ObjectId> Files { get; init; }

	/// <summary>
	/// SharedWith.
	/// </summary>
	public IList<ObjectId> SharedWith { get; init; }

	/// <summary>
	/// tags.
	/// </summary>
	public IList<ObjectId> Tags { get; init; }

	/// <summary>
	/// Template Feedback Assessment.
	/// </summary>
	public TemplateFeedback? TemplateFeedback { get; init; }
}
