/*
 * Contract for reading lessons grouped by content area, either across every area or for one area
 * chosen by its string id.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Responses.ContentArea;

namespace IxtaTra.Client.Clients;

public interface IContentAreaClient{
    Task<GetContentAreasLessonsResponse> GetContentAreasLessonsAsync(CancellationToken cancellationToken = default);
    Task<GetContentAreaLessonsResponse> GetContentAreaLessonsAsync(string areaId, CancellationToken cancellationToken = default);
}
