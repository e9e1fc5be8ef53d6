using System.Collections.Immutable;
using MongoDB.Bson;
using System.Text.Json.Serialization;
using JetBrains.Annotations;
namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// A journal entry
/// </summary>
public record JournalEntry
{
	/// <summary>
	/// Create an empty entry
	/// </summary>
	/// <returns></returns>
	public static JournalEntryWithFiles GetEmptyEntry()
		=> new()
		{
			Id = ObjectId.Empty,
			OwnerId = ObjectId.Empty,
			Content = new Content
			{
				Title = "",
				Body = "",
			},
			FileUrls = ImmutableList<JournalFile>.Empty,
		};

	/// <summary>
	/// The ID of the journal entry
	/// </summary>
	public required ObjectId Id { get; set; }
	/// <summary>
	/// The date the journal entry was created
	/// </summary>
	public DateTime CreatedAt { get; set; }
	/// <summary>
	/// The date the journal entry was last updated
	/// </summary>
	public DateTime UpdatedAt { get; set; }
	/// <summary>
	/// For soft deletion - the deleted date
	/// </summary>
	public DateTime? DeletedAt { get; set; }
	/// <summary>
	/// The last time the entry was viewed
	/// </summary>
	[JsonIgnore]
	public DateTime? VisitedAt { get; set; }
	/// <summary>
	/// The date the journal entry was shared
	/// </summary>
	public DateTime? SharedOn { get; set; }
	/// <summary>
	/// The user who created the journal entry
	/// </summary>
	public required ObjectId OwnerId { get; set; }
	/// <summary>
	/// The journal entry's content
	/// </summary>
	public required Content Content { get; set; }

	/// <summary>
	/// Users who this is shared with
	/// </summary>
	public SequenceEquatableImmutableList<ObjectId> SharedWith { get; set; }

	/// <summary>
	/// The status of the journal entry
	/// </summary>
	public JournalEntryStatus EntryStatus { get; set; }

	/// <summary>
	/// The template feedback related to this journal entry (if it's a template response)
	/// </summary>
	public TemplateFeedback? TemplateFeedback { get; set; }

	/// <summary>
	/// The number of comments on this journal entry
	/// </summary>
	public int CommentCount { get; set; } = 0;
}

/// <summary>
/// A file attached to a journal entry
/// </summary>
/// <param name="Id"></param>
/// <param name="Url"></param>
/// <param name="Type"></param>
[PublicAPI]
public sealed record JournalFile(ObjectId Id, string? Url, CareFileType? Type = null);

/// <summary>
/// Represents a journal entry with files attached
/// </summary>
public record JournalEntryWithFiles : JournalEntry
{
	/// <summary>
	/// The file ID, or the URL itself
	/// </summary>
	public required IReadOnlyList<JournalFile> FileUrls { get; set; }
}
