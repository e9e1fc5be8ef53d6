/*
 * Runs deferred requests that register the user's device with the notification client, and turns
 * each outcome into a deferred-invocation result. The result is success, abandonment on a conflict
 * response, or a failure that carries the exception with the backoff and retry limit from the
 * global configuration.
 */
using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using EvneTro.Constants;

namespace EvneTro.Services;

public sealed class DeviceRegistrationDeferredProcedures
    : IDeferredProcedure<RegisterUserDeviceInvocation>
{
    private readonly INotificationClient _client;

    public DeviceRegistrationDeferredProcedures(INotificationClient client)
    {
        _client = client;
    }

    public async Task<IDeferredInvocationResult> InvokeAsync(
        DeferredInvocation<RegisterUserDeviceInvocation> invocation,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            var request = invocation.Invocation;
            await _client.RegisterUserDeviceAsync(request, CancellationToken.None);
            return invocation.Success();
        }
        catch (Exception ex)
        {
            // Only an ApiException with status 409 Conflict takes this path; any other exception,
            // including other HTTP statuses, falls through to the retryable failure below.
            if (ex is ApiException { StatusCode: HttpStatusCode.Conflict })
            {
                // we can never resolve this stupid request
                return invocation.Failure().Abandon();
            }

            return invocation
                .Failure()
                .WithException(ex)
                .RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2)
                .WithMaxRetries(DeferredProceduresGlobalConfig.MaxRetries, invocation);
        }
    }
}
