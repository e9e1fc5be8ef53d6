using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Lesson;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Lesson;

/// <summary>
/// A lesson with its steps. The ids other than Id and ParentId are plain strings, as in the lesson
/// requests; AssignedToId and DuplicatedFromId are null on a library original.
/// </summary>
[ExcludeFromCodeCoverage]
public sealed class LessonResponse
{
    public ObjectId Id { get; init; }
    public DateTime CreatedAt { get; init; }
    public DateTime UpdatedAt { get; init; }
    public string? SlugId { get; init; }
    public LessonType Type { get; init; }
    public bool Sharable { get; init; }
    public int SequenceId { get; init; }
    public ObjectId? ParentId { get; init; }
    public string? Title { get; init; }
    public required string RepertoireId { get; init; }
    public string? Description { get; init; }
    public required string PublishStatus { get; init; }
    public required string CreatedById { get; init; }
    public string? AssignedToId { get; init; }
    public required string OrganizationId { get; init; }
    public string? DuplicatedFromId { get; init; }
    public int StepsAmount { get; init; }
    public int TasksAmount { get; init; }
    public int? LearnerLibraryIndex { get; init; }
    public bool AvailLibraryTaskReflection { get; init; }
    public IReadOnlyList<StepModel>? Steps { get; init; }
}
