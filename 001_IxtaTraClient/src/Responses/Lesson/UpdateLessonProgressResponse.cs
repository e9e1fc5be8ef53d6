using System.Diagnostics.CodeAnalysis;

namespace IxtaTra.Client.Responses.Lesson;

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
