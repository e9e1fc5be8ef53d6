using MongoDB.Bson;

namespace EvneTro.Models.ModuleLesson;

/// <summary>
/// The lesson that follows the current one inside a module.
/// </summary>
public sealed record NextModuleLesson
{
    public required ObjectId LessonId { get; init; }

    public required string Title { get; init; }

    public required string ContentArea { get; init; }

    public ObjectId? CurrentStepId { get; init; }

    public bool IsCompleted { get; init; }
}
