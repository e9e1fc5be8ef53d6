/*
 * Routes for lesson operations. Some target /lessons and others /tasks, with ObjectIds rendered
 * into the path.
 */
using System;
using MongoDB.Bson;

namespace IxtaTra.Client.Constants;

public static class CareApiLessonEndpoints
{
    public const string GetAssignedLessons = "/lessons/assigned";

    public static string FetchLessonById(ObjectId lessonId) => $"/tasks/{lessonId}";

    public static string UpdateLessonProgress(ObjectId lessonId, ObjectId currentStepId) =>
        $"/lessons/{lessonId}/step/{currentStepId}/progress";

    public static string DuplicateLesson(ObjectId lessonId) => $"/tasks/{lessonId}/duplicate";

    public static string AssignLesson(ObjectId lessonId) => $"/tasks/{lessonId}";

    /// <summary>
    /// The term is escaped with Uri.EscapeDataString, so a space becomes %20. A null term throws.
    /// </summary>
    public static string SearchLessons(string searchTerm) =>
        $"/lessons/search?searchTerm={Uri.EscapeDataString(searchTerm)}";
}
