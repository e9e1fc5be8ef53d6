/*
 * Contract for recording a lesson activity; the call returns no data.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Requests.LessonActivity;

namespace IxtaTra.Client.Clients;

public interface ILessonActivityClient{
    Task CreateLessonActivity(CreateLessonActivityRequest request, CancellationToken cancellationToken = default);
}
