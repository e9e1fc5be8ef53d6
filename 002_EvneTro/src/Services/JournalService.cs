/*
 * Wraps the journal API client for UI callers so that none of its methods throws out of a failed
 * call. Each method builds a request, awaits the client, and on any exception reports it to
 * Sentry. Every method except GetJournalEntryAsync also shows a toast, which reads "no internet
 * connection" when the error is an ApiException of type RequestFailed and otherwise shows a
 * generic or operation-specific message. After a failure each method returns a neutral value
 * (empty string, empty list, false or null), so callers must check that value instead of catching
 * exceptions.
 */
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using IxtaTra.Client.Models.Journal;
using EvneTro.I18n;
using IxtaTra.Client.Requests.Journal;
using IxtaTra.Client.Responses.Journal;
using Sentry;
using MongoDB.Bson;
using JournalEntryShareRequest = IxtaTra.Client.Requests.Journal.JournalEntryShareRequest;

namespace EvneTro.Services;

public sealed class JournalService : IJournalService
{
    private readonly IJournalClient _journalClient;
    private readonly IHub _sentryClient;
    private readonly IToastService _toastService;

    public JournalService(IJournalClient journalClient, IHub sentryClient, IToastService toastService)
    {
        _journalClient = journalClient;
        _sentryClient = sentryClient;
        _toastService = toastService;
    }

    public async Task<string> CreateJournalEntryAsync(
        ObjectId id,
        DateTime createdAt,
        string? title,
        string body,
        IList<ObjectId> tags,
        TemplateFeedback templateFeedback,
        string status,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var request = new JournalEntryCreateRequest
            {
                Id = id,
                CreatedAt = createdAt,
                Title = title,
                Body = body,
                Tags = tags,
                TemplateFeedback = templateFeedback,
                Status = status,
            };

            // The returned id comes from the server response, not from the id argument.
            var response = await _journalClient.CreateJournalEntryAsync(request, cancellationToken).ConfigureAwait(false);
            return response.Id;
        }
        catch(Exception ex)
        {
            // Cancellation also lands here, because OperationCanceledException is an Exception, so
            // a cancelled call still shows a toast and is sent to Sentry.
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }

        // Reached only after a failure; string.Empty is the only sign that no entry was created.
        return string.Empty;
    }

    public async Task<IReadOnlyList<JournalEntry>> GetJournalEntriesByOwnerIdAsync(
        DateTime? updatedAtAfter,
        CancellationToken cancellationToken = default)
    {
        try
        {
            // The optional UpdatedAtAfter filter is passed through as is, including null.
            var request = new JournalEntryGetRequest
            {
                UpdatedAtAfter = updatedAtAfter
            };

            var response =
                await _journalClient.GetJournalEntriesByOwnerIdAsync(request, cancellationToken)
                .ConfigureAwait(false);

            return response.JournalEntries;
        }
        catch (Exception ex)
        {
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }

        // An empty list after a failure looks the same as having no entries, so callers cannot
        // tell the two apart from the result alone.
        return Array.Empty<JournalEntry>();
    }

    public async Task<JournalEntryWithFiles> GetJournalEntryAsync(
        ObjectId id,
       CancellationToken cancellationToken = default)
    {
        try
        {
            // No ConfigureAwait(false) here, so the continuation resumes on the caller's context.
            return await _journalClient.GetJournalAsync(id, cancellationToken);
        }
        catch (Exception ex)
        {
            // Unlike the other methods, a failure here is only reported to Sentry and shows no
            // toast. Null is the caller's failure signal, even though the return type is not
            // declared nullable.
            _sentryClient.CaptureException(ex);
            return null;
        }
    }

    public async Task<IReadOnlyList<JournalTemplate>> GetJournalTemplatesAsync(CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await _journalClient.GetJournalTemplatesAsync(cancellationToken).ConfigureAwait(false);
            return response.JournalTemplates;
        }
        catch (Exception ex)
        {
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
            return Array.Empty<JournalTemplate>();
        }
    }

    /// <summary>
    /// This overload takes lists and returns nothing, so a caller learns of a failure only through
    /// the toast. The array overload below returns false instead.
    /// </summary>
    public async Task CreateCommentAsync(
        ObjectId id,
        ObjectId journalEntryId,
        string body,
        IList<ObjectId> files,
        IList<ObjectId> tags,
        DateTime createdAt,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var request = new CommentCreateRequest
            {
                Id = id,
                JournalId = journalEntryId,
                Body = body,
                Files = files,
                Tags = tags,
                CreatedAt = createdAt,
            };

            // The journal id goes both to the route argument and into the request's JournalId.
            await _journalClient.CreateCommentAsync(journalEntryId, request, cancellationToken)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }
    }

    /// <summary>
    /// Only the deletion time goes in the body; journal and comment ids are passed to the client
    /// separately. Returns true only when the client call completes without throwing.
    /// </summary>
    public async Task<bool> DeleteCommentAsync(ObjectId journalId, ObjectId commentId, DateTime deletedAt, CancellationToken cancellationToken = default)
    {
        try
        {
            var request = new CommentDeleteRequest
            {
                DeletedAt = deletedAt,
            };

            await _journalClient.DeleteCommentAsync(journalId, commentId, request, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch(Exception ex)
        {
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }

        return false;
    }

    public async Task<IReadOnlyList<Comment>> GetCommentsAsync(
        ObjectId journalEntryId,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var response = await _journalClient.GetCommentsAsync(journalEntryId, cancellationToken).ConfigureAwait(false);
            // On failure the result is an empty list, which looks the same as a journal entry with
            // no comments.
            return response.Comments;
        }
        catch (Exception ex)
        {
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }

        return Array.Empty<Comment>();
    }

    public async Task<bool> ShareJournalEntryAsync(
        ObjectId journalId,
        ObjectId[] sharedWith,
        DateTime sharedOn,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var request = new JournalEntryShareRequest
            {
                Id = journalId,
                SharedWith = sharedWith,
                SharedOn = sharedOn,
            };

            await _journalClient.ShareJournalEntryAsync(journalId, request, cancellationToken);
            return true;
        }
        catch (Exception ex)
        {
            // For failures that are not network failures, the toast shows ErrorSharingJournal
            // instead of the generic message.
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.ErrorSharingJournal, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }

        return false;
    }

    /// <summary>
    /// Builds the same CommentCreateRequest as the list overload but reports the outcome as a bool.
    /// The arrays fit the request's list properties because arrays implement IList.
    /// </summary>
    public async Task<bool> CreateCommentAsync(ObjectId commentId, ObjectId journalId, string body, ObjectId[] files, ObjectId[] tags, DateTime createdAt, CancellationToken cancellationToken = default)
    {
        try
        {
            var request = new CommentCreateRequest
            {
                Id = commentId,
                JournalId = journalId,
                Body = body,
                Files = files,
                Tags = tags,
                CreatedAt = createdAt,
            };

            await _journalClient.CreateCommentAsync(journalId, request, cancellationToken);
            return true;
        }
        catch (Exception ex)
        {
            _toastService.Show(ex is ApiException apiException && apiException.ErrorType == IxtaTra.Client.Models.ApiErrorType.RequestFailed ? Texts.NoInternetConnection : Texts.GenericErrorMessage, icon: "\uE131");
            _sentryClient.CaptureException(ex);
        }

        return false;
    }
}
