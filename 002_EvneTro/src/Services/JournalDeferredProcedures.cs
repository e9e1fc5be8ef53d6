/*
 * Executes queued journal create, update and delete calls against the journal API, with one
 * handler per invocation type. Each handler takes the SyncRoot lock from the shared journal state,
 * sends the invocation's payload through the client, and maps the outcome to a result: success,
 * abandonment on a 404, or a retry with backoff capped at the configured maximum. Holding SyncRoot
 * for the whole call serializes these requests with any other code that takes the same lock.
 */
using IxtaTra.Client.Clients;
using EvneTro.Constants;
using EvneTro.States;
using System.Net;

namespace EvneTro.Services;

public sealed class JournalDeferredProcedures(IJournalClient client, IJournalState journalState) : 
    IDeferredProcedure<CreateJournalEntryInvocation>, 
    IDeferredProcedure<UpdateJournalEntryInvocation>, 
    IDeferredProcedure<DeleteJournalEntryInvocation>
{
    private readonly IJournalClient _client = client;
    private readonly IJournalState _journalState = journalState;

    public async Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<CreateJournalEntryInvocation> invocation, CancellationToken cancellationToken = default)
    {
        // The wait sits before the try, so a cancelled wait never reaches the finally and Release
        // runs only after the lock was actually acquired. The cancellation token is honoured only
        // here: the client call gets CancellationToken.None and runs to completion once started.
        await _journalState.SyncRoot.WaitAsync(cancellationToken);
        try
        {
            var args = invocation.Invocation;
            await _client.CreateJournalEntryAsync(args, CancellationToken.None);
            return invocation.Success();
        }
        catch (Exception ex)
            when (ex is IxtaTra.Client.Exceptions.ApiException apiException && apiException.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 response is final: the invocation is abandoned rather than scheduled again.
            return invocation.Failure().Abandon();
        }
        catch (Exception ex)
        {
            // Any other error is recorded on the result and retried after a delay built from
            // RetryBackoffSeconds with a factor of 2.0, for at most MaxRetries attempts of this
            // invocation.
            return invocation.Failure().WithException(ex).RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2.0).WithMaxRetries(DeferredProceduresGlobalConfig.MaxRetries, invocation);
        }
        finally
        {
            _journalState.SyncRoot.Release();
        }
    }

    public async Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<UpdateJournalEntryInvocation> invocation, CancellationToken cancellationToken = default)
    {
        await _journalState.SyncRoot.WaitAsync(cancellationToken);
        try
        {
            var args = invocation.Invocation;
            // The update targets args.Id and sends the whole invocation as the body.
            await _client.UpdateJournalEntryAsync(args.Id, args, CancellationToken.None);
            return invocation.Success();
        }
        catch (Exception ex)
            when (ex is IxtaTra.Client.Exceptions.ApiException apiException && apiException.StatusCode == HttpStatusCode.NotFound)
        {
            return invocation.Failure().Abandon();
        }
        catch (Exception ex)
        {
            return invocation.Failure().WithException(ex).RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2.0).WithMaxRetries(DeferredProceduresGlobalConfig.MaxRetries, invocation);
        }
        finally
        {
            _journalState.SyncRoot.Release();
        }
    }

    public async Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<DeleteJournalEntryInvocation> invocation, CancellationToken cancellationToken = default)
    {
        await _journalState.SyncRoot.WaitAsync(cancellationToken);
        try
        {
            var args = invocation.Invocation;
            // The delete also sends the whole invocation as the body, not only its Id.
            await _client.DeleteJournalEntryAsync(args.Id, args, CancellationToken.None);
            return invocation.Success();
        }
        catch (Exception ex)
            when (ex is IxtaTra.Client.Exceptions.ApiException apiException && apiException.StatusCode == HttpStatusCode.NotFound)
        {
            return invocation.Failure().Abandon();
        }
        catch (Exception ex)
        {
            return invocation.Failure().WithException(ex).RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2.0).WithMaxRetries(DeferredProceduresGlobalConfig.MaxRetries, invocation);
        }
        finally
        {
            _journalState.SyncRoot.Release();
        }
    }
}
