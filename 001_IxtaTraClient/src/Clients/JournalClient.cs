/*
 * Maps journal entry and comment operations onto the shared connector, choosing POST, PATCH, GET
 * or DELETE per operation. Each route is built by CareApiJournalEndpoints, which renders entry and
 * comment ObjectIds into the path. The class holds only the connector. It is not sealed, but none
 * of its members are virtual.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Models.Journal;
using IxtaTra.Client.Requests.Journal;
using IxtaTra.Client.Responses.Journal;
using MongoDB.Bson;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public class JournalClient : IJournalClient
{
    private IApiConnector _apiConnector;

    public JournalClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    /// <summary>
    /// Creates an entry by POSTing to the collection route /journal/entry and returns the server's
    /// response for it.
    /// </summary>
    public Task<JournalEntryResponse> CreateJournalEntryAsync(
        JournalEntryCreateRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<JournalEntryCreateRequest, JournalEntryResponse>(
        CareApiJournalEndpoints.JournalEntryEndpoint, request, cancellationToken
    );

    /// <summary>
    /// Uses PATCH on /journal/entry/{id}, the same path the get and delete helpers build, so only
    /// the verb tells these three calls apart.
    /// </summary>
    public Task<JournalEntryResponse> UpdateJournalEntryAsync(
        ObjectId journalEntryId,
        JournalEntryUpdateRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PatchAsync<JournalEntryUpdateRequest, JournalEntryResponse>(
        CareApiJournalEndpoints.UpdateJournalEntryEndpoint(journalEntryId), request,
        cancellationToken
    );

    /// <summary>
    /// The route depends on the request. Without UpdatedAtAfter it is the bare collection route;
    /// otherwise an updatedAtAfter filter is appended.
    /// </summary>
    public Task<JournalEntriesResponse> GetJournalEntriesByOwnerIdAsync(
        JournalEntryGetRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .GetAsync<JournalEntriesResponse>(
            CareApiJournalEndpoints.JournalEntryGetRequestEndpoint(request), cancellationToken
        );

    /// <summary>
    /// POSTs the share request to /journal/entry/{id}/share; no response type is read.
    /// </summary>
    public Task ShareJournalEntryAsync(
        ObjectId journalEntryId,
        JournalEntryShareRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync(
        CareApiJournalEndpoints.ShareJournalEntryEndpoint(journalEntryId), request,
        cancellationToken
    );

    /// <summary>
    /// This DELETE carries a request body, which is passed to the connector together with the entry
    /// path.
    /// </summary>
    public Task DeleteJournalEntryAsync(
        ObjectId journalEntryId,
        JournalEntryDeleteRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.DeleteAsync(
        CareApiJournalEndpoints.DeleteJournalEntryEndpoint(journalEntryId), request,
        cancellationToken
    );

    public Task<JournalTemplatesResponse> GetJournalTemplatesAsync(
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .GetAsync<JournalTemplatesResponse>(
            CareApiJournalEndpoints.JournalTemplateEndpoint, cancellationToken
        );

    /// <summary>
    /// Comments are created and listed on the same /journal/entry/{id}/comment path: POST creates
    /// and GET lists.
    /// </summary>
    public Task<CreateCommentResponse> CreateCommentAsync(
        ObjectId journalEntryId,
        CommentCreateRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<CommentCreateRequest, CreateCommentResponse>(
        CareApiJournalEndpoints.JournalCommentEndpoint(journalEntryId), request, cancellationToken
    );

    /// <summary>
    /// Both ids go into the path, the journal id first and then the comment id, and a request body
    /// is sent with the DELETE.
    /// </summary>
    public Task DeleteCommentAsync(
        ObjectId journalId,
        ObjectId commentId,
        CommentDeleteRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.DeleteAsync(
        CareApiJournalEndpoints.JournalCommentDeleteEndpoint(journalId, commentId), request,
        cancellationToken
    );

    public Task<CommentsResponse> GetCommentsAsync(
        ObjectId journalEntryId,
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .GetAsync<CommentsResponse>(
            CareApiJournalEndpoints.JournalCommentEndpoint(journalEntryId), cancellationToken
        );

    /// <summary>
    /// Returns the model type JournalEntryWithFiles directly rather than a response wrapper.
    /// </summary>
    public Task<JournalEntryWithFiles> GetJournalAsync(
        ObjectId journalEntryId,
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .GetAsync<JournalEntryWithFiles>(
            CareApiJournalEndpoints.GetJournalEntryEndpoint(journalEntryId), cancellationToken
        );
}
