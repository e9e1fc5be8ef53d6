using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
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
    /// Posts to the task-activities path, which has no constant in the endpoints classes.
    /// </summary>
    public Task CreateLessonActivity(
        CreateLessonActivityRequest request,
        CancellationToken cancellationToken = default
    ) => _apiConnector.PostAsync<CreateLessonActivityRequest>(
        "/task-activities", request, cancellationToken
    );
}
