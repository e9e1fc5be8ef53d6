/*
 * Builds the route that lists the lessons inside one module, given the module's ObjectId.
 */
namespace IxtaTra.Client.Constants;

using MongoDB.Bson;

public static class CareApiLessonModuleEndpoints
{
    public static string GetLessonsWithinModule(ObjectId moduleId) => $"/modules/{moduleId}/lessons";
}
