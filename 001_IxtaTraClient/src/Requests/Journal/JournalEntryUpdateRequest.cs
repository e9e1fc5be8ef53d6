/*
 * Request body for updating a journal entry, in which id, title and status are required and the
 * remaining fields are optional.
 */
using IxtaTra.Client.Models.Journal;
using MongoDB.Bson;

namespace IxtaTra.Client.Requests.Journal;
public record JournalEntryUpdateRequest
{
    public required ObjectId Id { get; set; }

    public DateTime UpdatedAt { get; init; }
    
    public DateTime? ContentUpdatedAt { get; init; } = null;
    public required string Title { get; init; }
    
    public string? Body { get; init; }
    /// <summary>
    /// SharedWith, Tags and Files have no initializer, so they stay null unless the caller sets
    /// them.
    /// </summary>
    public IList<ObjectId> SharedWith { get; init; }
    public IList<ObjectId> Tags { get; init; }
    
    public IList<ObjectId> Files { get; init; }
    
    public TemplateFeedback? TemplateFeedback { get; set; } = null;
    
    public required string Status { get; init; }
}
