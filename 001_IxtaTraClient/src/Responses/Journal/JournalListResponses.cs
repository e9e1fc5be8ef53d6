using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Journal;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Journal;

[ExcludeFromCodeCoverage]
public class JournalEntriesResponse
{
    public required IReadOnlyList<JournalEntry> JournalEntries { get; set; }
}

[ExcludeFromCodeCoverage]
public class JournalTemplatesResponse
{
    public required IReadOnlyList<JournalTemplate> JournalTemplates { get; set; }
}

[ExcludeFromCodeCoverage]
public class CommentsResponse
{
    public required IReadOnlyList<Comment> Comments { get; set; }
}

/// <summary>
/// Never read; any JSON object body deserializes to it.
/// </summary>
[ExcludeFromCodeCoverage]
public class CreateCommentResponse
{
    public ObjectId Id { get; set; }
}
