using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Responses.Lesson;

[ExcludeFromCodeCoverage]
public sealed class SearchLessonsResponse
{
    /// <summary>
    /// Same LessonDto list shape as GetAssignedLessonsResponse, kept as its own type.
    /// </summary>
    public required IReadOnlyList<LessonDto> Lessons { get; init; }
}
