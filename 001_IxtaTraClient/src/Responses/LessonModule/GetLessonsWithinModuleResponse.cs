/*
 * Data-only shapes for a response listing the lessons in a module. Each lesson must carry a
 * MongoDB ObjectId, a title and a content area, and may carry a completion percentage and a
 * current step id.
 */
using System.Diagnostics.CodeAnalysis;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.LessonModule;

[ExcludeFromCodeCoverage]
public sealed class LessonModule
{
    public required ObjectId Id { get; set; }
    public required string Title { get; set; }
    public required string ContentArea { get; set; }
    public int CompletionPercentage { get; set; }
    /// <summary>
    /// Defaults to null, so it stays empty unless the sender sets it.
    /// </summary>
    public ObjectId? CurrentStepId { get; set; } = null;
}

[ExcludeFromCodeCoverage]
public sealed class GetLessonsWithinModuleResponse
{
    public required IReadOnlyList<LessonModule> Lessons { get; set; }
}
