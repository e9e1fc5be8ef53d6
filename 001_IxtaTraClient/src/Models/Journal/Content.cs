using System.Collections.Immutable;
using MongoDB.Bson;

namespace IxtaTra.Client.Models.Journal;

/// <summary>
/// Represents a journal
/// </summary>
public sealed record Content
{
    /// <summary>
    /// Timestamp for when the journal was last updated
    /// </summary>
    public DateTime? UpdatedAt { get; set; }

    /// <summary>
    /// Required title of the journal
    /// </summary>
    public required string Title { get; set; }

    /// <summary>
    /// Optional free form body of the journal
    /// </summary>
    public string? Body { get; set; }

    /// <summary>
    /// Optional list of references to files that have been added as attachments
    /// </summary>
    public SequenceEquatableImmutableList<ObjectId> Files { get; set; }

    /// <summary>
    /// Optional list of references to tags added to the journal
    /// </summary>
    public SequenceEquatableImmutableList<ObjectId> Tags { get; set; }
}
