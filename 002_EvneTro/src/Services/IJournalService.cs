/*
 * Performs remote journal operations keyed by MongoDB ObjectIds: creating and fetching entries,
 * loading templates, and creating, deleting, listing and sharing comments or entries. Every method
 * is asynchronous and takes an optional cancellation token.
 */
using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Responses.Journal;
using MongoDB.Bson;

namespace EvneTro.Services;

public interface IJournalService
{
    /// <summary>
    /// The caller supplies the entry id, and the method returns a string.
    /// </summary>
    Task<string> CreateJournalEntryAsync(ObjectId id, DateTime createdAt, string title, string body,
        IList<ObjectId> tags, TemplateFeedback templateFeedback, string status, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<JournalEntry>> GetJournalEntriesByOwnerIdAsync(DateTime? updatedAtAfter, CancellationToken cancellationToken = default);

    Task<JournalEntryWithFiles> GetJournalEntryAsync(ObjectId id, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<JournalTemplate>> GetJournalTemplatesAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Comment ids, like entry ids, are chosen by the caller; success comes back as a bool.
    /// </summary>
    Task<bool> CreateCommentAsync(ObjectId commentId, ObjectId journalId, string body, ObjectId[] files,
        ObjectId[] tags, DateTime createdAt, CancellationToken cancellationToken = default);

    Task<bool> DeleteCommentAsync(ObjectId journalId, ObjectId commentId, DateTime deletedAt, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<Comment>> GetCommentsAsync(ObjectId journalEntryId, CancellationToken cancellationToken = default);

    Task<bool> ShareJournalEntryAsync(ObjectId journalId, ObjectId[] sharedWith, DateTime sharedOn, CancellationToken cancellationToken = default);
}
