using IxtaTra.Client.Models.Journal;
using MongoDB.Bson;

namespace EvneTro.Data.Journal;

/// <summary>
/// A journal entry as stored locally; Content, SharedWith and TemplateFeedback are JSON columns.
/// </summary>
public class JournalEntryEntity
{
    /// <summary>
    /// The store never generates the Id, so every new entity must set it.
    /// </summary>
    public required ObjectId Id { get; set; }
    public required DateTime CreatedAt { get; set; }
    public required DateTime UpdatedAt { get; set; }
    public DateTime? DeletedAt { get; set; }
    public DateTime? VisitedAt { get; set; }
    public DateTime? SharedOn { get; set; }
    public required ObjectId OwnerId { get; set; }
    public required ContentEntity Content { get; set; }
    /// <summary>
    /// Null means no SharedWith list at all, not an empty one.
    /// </summary>
    public List<ObjectId>? SharedWith { get; set; }
    public JournalEntryStatus EntryStatus { get; set; }
    public TemplateFeedbackEntity? TemplateFeedback { get; set; }
    public int CommentCount { get; set; }
}
