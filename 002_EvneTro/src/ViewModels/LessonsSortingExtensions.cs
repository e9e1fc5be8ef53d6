using System.Collections.Generic;
using System.Linq;
using EvneTro.ViewModels.ContentArea;

namespace EvneTro.ViewModels;

public static class LessonsSortingExtensions
{
    /// <summary>
    /// Sorts lessons to-do list.
    /// </summary>
    /// <param name="lessons">The lessons.</param>
    public static IEnumerable<LessonViewModel> OrderTodoLessons(this IEnumerable<LessonViewModel> lessons)
        => lessons
            .OrderByDescending(lesson => lesson.CompletionPercentage)
            .ThenByDescending(lesson => lesson.Id);

    /// <summary>
    /// Sorts completed lessons.
    /// </summary>
    /// <param name="lessons">The lessons.</param>
    public static IEnumerable<LessonViewModel> OrderCompletedLessons(this IEnumerable<LessonViewModel> lessons)
        => lessons
            .OrderByDescending(lesson => lesson.FirstCompletedDate)
            .ThenByDescending(lesson => lesson.Id);

    /// <summary>
    /// Sorts lessons with a "continue where you left off" experience in mind.
    /// </summary>
    /// <param name="lessons">The lessons.</param>
    public static IEnumerable<LessonViewModel> OrderContinueLessons(this IEnumerable<LessonViewModel> lessons)
        => lessons
            .OrderByDescending(l => l.CompletionPercentage)
            .ThenBy(l => l.Title, System.StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Sorts content area lessons by completion percentage (ascending), then by title.
    /// </summary>
    /// <param name="lessons">The lessons.</param>
    public static IEnumerable<ContentAreaLessonViewModel> OrderContentAreaLessons(this IEnumerable<ContentAreaLessonViewModel> lessons)
        => lessons
            .OrderBy(areaLesson => areaLesson.CompletionPercentage)
            .ThenBy(areaLesson => areaLesson.Title, System.StringComparer.OrdinalIgnoreCase);
}
