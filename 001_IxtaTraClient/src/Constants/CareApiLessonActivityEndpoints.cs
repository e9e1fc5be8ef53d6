/*
 * Relative path for creating lesson activities, served under task-activities.
 */
namespace IxtaTra.Client.Constants;

public static class CareApiLessonActivityEndpoints
{
    public const string CreateLessonActivity = "/task-activities";
}
