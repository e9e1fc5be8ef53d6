/*
 * Contract for listing the lessons in one module, identified by its MongoDB ObjectId.
 */
using System.Threading;
using System.Threading.Tasks;

using IxtaTra.Client.Responses.LessonModule;

using MongoDB.Bson;

namespace IxtaTra.Client.Clients;

public interface ILessonModuleClient{
    Task<GetLessonsWithinModuleResponse> GetLessonsWithinModuleAsync(ObjectId moduleId, CancellationToken cancellationToken = default);
}
