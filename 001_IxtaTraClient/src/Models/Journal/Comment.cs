using System.Collections.Immutable;
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// Represents a comment on a journal entry
/// </summary>
public record Comment
{
    /// <summary>
    /// Unique identifier of the comment
    /// </summary>
    public required ObjectId Id { get; set; }

    /// <summary>
    /// Id of the journal that the comment is for.
    /// It doesn't have to be a direct child of the journal, it can also be a child of another comment.
    /// </summary>
    public required ObjectId JournalId { get; set; }

    /// <summary>
    /// Id of the person that posted the comment
    /// </summary>
    public required ObjectId OwnerId { get; set; }

    /// <summary>
    /// When the comment was created. Applied by the server.
    /// </summary>
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// When the comment was last updated
    /// </summary>
    public DateTime UpdatedAt { get; set; }

    /// <summary>
    /// When the comment was marked as deleted.
    /// Comments cannot be deleted from the DB, but marking as deleted lets us
    /// determine if a comment is no longer active
    /// </summary>
    public DateTime? DeletedAt { get; set; }

    /// <summary>
    /// Optional message body
    /// </summary>
    public string? Body { get; set; }

    /// <summary>
    /// Optional list of references to files that have been added as attachments
    /// </summary>
    public SequenceEquatableImmutableList<ObjectId> Files { get; set; }

    /// <summary>
    /// Optional list of references to tags added to the comment
    /// </summary>
    public SequenceEquatableImmutableList<ObjectId> Tags { get; set; }
}
