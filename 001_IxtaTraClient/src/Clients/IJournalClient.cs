/*
 * Contract for journal entries and their comments: creating, updating, listing by owner, sharing
 * and deleting entries, reading templates, and listing, adding and deleting comments. Entries and
 * comments are addressed by MongoDB ObjectIds, and most write calls also take a typed request
 * body.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Requests.Journal;
using IxtaTra.Client.Responses.Journal;

using MongoDB.Bson;

namespace IxtaTra.Client.Clients;

public interface IJournalClient
{
    Task<JournalEntryResponse> CreateJournalEntryAsync(JournalEntryCreateRequest request, CancellationToken cancellationToken = default);
    Task<JournalEntryResponse> UpdateJournalEntryAsync(ObjectId journalEntryId, JournalEntryUpdateRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The owner filter is carried inside the request object, not passed as an id argument.
    /// </summary>
    Task<JournalEntriesResponse> GetJournalEntriesByOwnerIdAsync(JournalEntryGetRequest request, CancellationToken cancellationToken = default);
    Task ShareJournalEntryAsync(ObjectId journalEntryId, JournalEntryShareRequest request, CancellationToken cancellationToken = default);
    Task DeleteJournalEntryAsync(ObjectId journalEntryId, JournalEntryDeleteRequest request, CancellationToken cancellationToken = default);
    Task<JournalTemplatesResponse> GetJournalTemplatesAsync(CancellationToken cancellationToken = default);
    Task<CommentsResponse> GetCommentsAsync(ObjectId journalEntryId, CancellationToken cancellationToken = default);
    Task<CreateCommentResponse> CreateCommentAsync(ObjectId journalEntryId, CommentCreateRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Needs both the journal id and the comment id, plus a delete request body.
    /// </summary>
    Task DeleteCommentAsync(ObjectId journalId, ObjectId commentId, CommentDeleteRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a model type holding the entry with its files, not a response wrapper.
    /// </summary>
    Task<JournalEntryWithFiles> GetJournalAsync(ObjectId journalEntryId, CancellationToken cancellationToken = default);
}
