/*
 * Runs queued lesson-activity creations against the lesson activity client and maps each outcome
 * to a deferred-invocation result: success, abandonment on a 404, or a capped backoff retry for
 * any other error. Unlike the journal handlers it takes no lock, so nothing here serializes these
 * calls.
 */
using IxtaTra.Client.Clients;
using System.Net;
using EvneTro.Constants;

namespace EvneTro.Services;

public sealed class LessonDeferredProcedures(ILessonActivityClient client) : IDeferredProcedure<CreateLessonActivityInvocation>
{
    private readonly ILessonActivityClient _client = client;

    public async Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<CreateLessonActivityInvocation> invocation, CancellationToken cancellationToken = default)
    {
        try
        {
            var args = invocation.Invocation;
            // Passing CancellationToken.None means the caller's token never reaches the API call.
            await _client.CreateLessonActivity(args, CancellationToken.None);
            return invocation.Success();
        }
        catch (Exception ex) when (ex is IxtaTra.Client.Exceptions.ApiException apiException
                && apiException.StatusCode == HttpStatusCode.NotFound)
        {
            return invocation.Failure().Abandon();
        }
        catch (Exception ex)
        {
            return invocation.Failure().WithException(ex).RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2.0).WithMaxRetries(DeferredProceduresGlobalConfig.MaxRetries, invocation);
        }
    }
}
