/*
 * Implements ILessonModuleClient with a single GET through the injected IApiConnector, building
 * the path from the module id with CareApiLessonModuleEndpoints.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IxtaTra.Client.Constants;
using IxtaTra.Client.Responses;
using IxtaTra.Client.Responses.LessonModule;

namespace IxtaTra.Client.Clients;

[ExcludeFromCodeCoverage]
public sealed class LessonModuleClient : ILessonModuleClient
{
    /// <summary>
    /// Set once by the constructor and used by the only method.
    /// </summary>
    readonly IApiConnector _client;

    public LessonModuleClient(IApiConnector client)
    {
        _client = client;
    }
    
    public Task<GetLessonsWithinModuleResponse> GetLessonsWithinModuleAsync(MongoDB.Bson.ObjectId moduleId, CancellationToken cancellationToken = default)
    {
        return _client.GetAsync<GetLessonsWithinModuleResponse>(CareApiLessonModuleEndpoints.GetLessonsWithinModule(moduleId), cancellationToken);
    }
}
