/*
 * Records a procedure that has been abandoned. It sends an error message to Sentry and uploads the
 * invocation payload, error and stack trace through the deferred procedures client, with both
 * keyed by one newly generated ID. The invocation is marked successful only after both steps
 * finish. Any exception makes it a failure that is retried with backoff.
 */
using EvneTro.Constants;
using EvneTro.Services;
using MongoDB.Bson;
using Sentry;

namespace EvneTro.Services;

public class AbandonedInvocationProcedures : IDeferredProcedure<AbandonedInvocation>
{
    private readonly IHub _sentryHub;
    private readonly IxtaTra.Client.Clients.IDeferredProceduresClient _deferredProceduresClient;

    public AbandonedInvocationProcedures(IHub sentryHub,
        IxtaTra.Client.Clients.IDeferredProceduresClient deferredProceduresClient)
    {
        _sentryHub = sentryHub;
        _deferredProceduresClient = deferredProceduresClient;
    }
    
    public async Task<IDeferredInvocationResult> InvokeAsync(
        DeferredInvocation<AbandonedInvocation> invocation,
        CancellationToken cancellationToken = default)
    {
        try
        {
            (string ProcedureName, object Invocation, string Error, string StackTrace) = invocation.Invocation;
            
            // One ID is shared by the Sentry message and the dumped error record, so the two can
            // be matched later.
            var errorId = ObjectId.GenerateNewId();
            _sentryHub.CaptureMessage($"{ProcedureName} error with ID {errorId}", scope =>
            {
                scope.TransactionName = SentryConfig.DeferredProcedureTransactionName;
            }, SentryLevel.Error);

            await _deferredProceduresClient.DumpErrorAsync(errorId, new { Invocation, StackTrace, Error });

            return invocation.Success();
        }
        catch (Exception e)
        {
            // RetryBackoff defaults to factor 2, so the wait doubles with each earlier retry. A
            // base of 10 seconds would give 10, 20, then 40 seconds.
            return invocation.Failure().WithException(e).RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds));
        }
    }
}
