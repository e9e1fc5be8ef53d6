/*
 * Contract for fetching application information as an AppInfoResponse, with optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Responses;

namespace IxtaTra.Client.Clients;

public interface IAppInfoClient{
    Task<AppInfoResponse> GetAppInfoAsync(CancellationToken cancellationToken = default);
}
