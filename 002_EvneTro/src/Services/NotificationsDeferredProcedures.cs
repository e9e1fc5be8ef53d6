/*
 * Sends a queued mark to the server as MarkRead or MarkUnread and turns the outcome into a queue
 * result: success, abandon or retry.
 */
using System.Net;
using IxtaTra.Client.Clients;
using IxtaTra.Client.Exceptions;
using EvneTro.Constants;

namespace EvneTro.Services;

/// <summary>
/// Replays queued read/unread marks with the same outcome rules as the journal procedures.
/// </summary>
public sealed class NotificationsDeferredProcedures(INotificationClient client) : IDeferredProcedure<MarkNotificationInvocation>
{
    public async Task<IDeferredInvocationResult> InvokeAsync(DeferredInvocation<MarkNotificationInvocation> invocation, CancellationToken cancellationToken = default)
    {
        try
        {
            var (notificationId, read) = invocation.Invocation;
            if (read)
            {
                await client.MarkReadAsync(notificationId, CancellationToken.None);
            }
            else
            {
                await client.MarkUnreadAsync(notificationId, CancellationToken.None);
            }
            return invocation.Success();
        }
        catch (ApiException apiException) when (apiException.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 is abandoned, with no further retries.
            return invocation.Failure().Abandon();
        }
        catch (Exception ex)
        {
            // Any other error is retried with backoff, starting at RetryBackoffSeconds with factor
            // 2.0, until MaxRetries is reached.
            return invocation.Failure().WithException(ex).RetryBackoff(TimeSpan.FromSeconds(DeferredProceduresGlobalConfig.RetryBackoffSeconds), 2.0).WithMaxRetries(DeferredProceduresGlobalConfig.MaxRetries, invocation);
        }
    }
}
