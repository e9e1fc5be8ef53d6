/*
 * Reports an error by POSTing an arbitrary body to the deferred-procedures route keyed by the
 * error's ObjectId.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using MongoDB.Bson;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class DeferredProceduresClient : IDeferredProceduresClient
{
    private IApiConnector _apiConnector;

    public DeferredProceduresClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    /// <summary>
    /// No cancellation token is accepted or passed on.
    /// </summary>
    public Task DumpErrorAsync(ObjectId errorId, object body) => _apiConnector
        .PostAsync(DeferredProceduresEndpoints.DumpError(errorId), body);
}
