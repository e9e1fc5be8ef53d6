using IxtaTra.Client.Responses.Lesson;
using MongoDB.Bson;

namespace EvneTro.Extensions;

public static class LessonExtensions
{
    /// <summary>
    /// Counts the lessons of the list that belong to each module.
    /// </summary>
    public static IReadOnlyDictionary<ObjectId, int> GetModules(this IReadOnlyList<LessonDto> lessons)
    {
        return lessons
            .Where(lesson => lesson.ModuleId is not null)
            .GroupBy(lesson => lesson.ModuleId!.Value)
            .ToDictionary(group => group.Key, group => group.Count());
    }
}
