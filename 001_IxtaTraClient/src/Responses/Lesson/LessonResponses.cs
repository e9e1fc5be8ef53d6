using System.Diagnostics.CodeAnalysis;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Lesson;

[ExcludeFromCodeCoverage]
public sealed class GetAssignedLessonsResponse
{
    public required IReadOnlyList<LessonDto> Lessons { get; init; }
}

[ExcludeFromCodeCoverage]
public sealed class SearchLessonsResponse
{
    public required IReadOnlyList<LessonDto> Lessons { get; init; }
}

/// <summary>
/// ModuleCompletionPercentage is set only when the lesson belongs to a module.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class UpdateLessonProgressResponse
{
    public int CompletionPercentage { get; init; }
    public int? ModuleCompletionPercentage { get; init; }
    public DateTime? UpdateDate { get; init; }
}

[ExcludeFromCodeCoverage]
public sealed class DuplicateLessonResponse
{
    public ObjectId Id { get; init; }
    public ObjectId? RootContentId { get; init; }
}

[ExcludeFromCodeCoverage]
public sealed class AssignLessonResponse
{
    public ObjectId Id { get; init; }
}
