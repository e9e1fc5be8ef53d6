/*
 * Reads content areas and their lessons through GET calls on the shared connector, either for all
 * areas at once or for one area chosen by id.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Responses.ContentArea;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class ContentAreaClient : IContentAreaClient
{
    private IApiConnector _apiConnector;

    public ContentAreaClient(IApiConnector client)
    {
        _apiConnector = client;
    }

    public Task<GetContentAreasLessonsResponse> GetContentAreasLessonsAsync(
        CancellationToken cancellationToken = default
    ) => _apiConnector.GetAsync<GetContentAreasLessonsResponse>(
        CareApiContentAreaEndpoints.GetContentAreasLessons, cancellationToken
    );

    /// <summary>
    /// areaId goes into the path as given, so id 42 yields /content-areas/42.
    /// </summary>
    public Task<GetContentAreaLessonsResponse> GetContentAreaLessonsAsync(
        string areaId,
        CancellationToken cancellationToken = default
    ) => _apiConnector
        .GetAsync<GetContentAreaLessonsResponse>(
            CareApiContentAreaEndpoints.GetContentAreaLessons(areaId),
            cancellationToken
        );
}
