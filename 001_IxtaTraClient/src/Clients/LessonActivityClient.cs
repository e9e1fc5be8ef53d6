/*
 * Records a lesson activity by POSTing the request to a fixed route and returning only completion.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Requests.LessonActivity;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class LessonActivityClient : ILessonActivityClient
{
    private IApiConnector _apiConnector;

    public LessonActivityClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    /// <summary>
    /// The return is a plain Task, so callers get no response object. It is still awaitable despite
    /// lacking the Async suffix.
    /// </summary>
    public Task CreateLessonActivity(
        CreateLessonActivityRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<CreateLessonActivityRequest>(
        CareApiLessonActivityEndpoints.CreateLessonActivity, request, cancellationToken
    );
}
