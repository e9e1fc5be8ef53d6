/*
 * Fetches application info by forwarding a GET to the shared connector and returning the
 * deserialized response.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Responses;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class AppInfoClient : IAppInfoClient
{
    private IApiConnector _apiConnector;

    public AppInfoClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    /// <summary>
    /// Passes the caller's cancellation token straight through without adding any handling of its
    /// own.
    /// </summary>
    public Task<AppInfoResponse> GetAppInfoAsync(CancellationToken cancellationToken = default) =>
        _apiConnector.GetAsync<AppInfoResponse>(CareApiAppInfoEndpoints.GetAppInfo, cancellationToken);
}
