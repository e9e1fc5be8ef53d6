/*
 * Mutable holder for one fetched lesson: its identity, timestamps, publishing state, counters and
 * the steps views bind to.
 */
using IxtaTra.Client.Models.Lesson;
using MongoDB.Bson;

namespace EvneTro.Models.Lesson;

/// <summary>
/// A fetched lesson with its active steps; the ids other than Id and ParentId are plain strings as
/// in the response.
/// </summary>
public sealed class LessonModel
{
    public ObjectId Id { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime UpdatedAt { get; set; }
    public string? SlugId { get; set; }
    public LessonType Type { get; set; }
    public bool Sharable { get; set; }
    public int SequenceId { get; set; }
    public ObjectId? ParentId { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// String ids start empty rather than null, so a lesson built without them still holds non-null
    /// values.
    /// </summary>
    public string RepertoireId { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string PublishStatus { get; set; } = string.Empty;
    public string CreatedById { get; set; } = string.Empty;
    public string? AssignedToId { get; set; }
    public string OrganizationId { get; set; } = string.Empty;
    public string? DuplicatedFromId { get; set; }
    public int StepsAmount { get; set; }
    public int? LearnerLibraryIndex { get; set; }
    public int TasksAmount { get; set; }
    public bool AvailLibraryTaskReflection { get; set; }
    /// <summary>
    /// Starts as an empty collection. Adding or removing steps raises change events, but assigning
    /// a new collection to the property does not notify.
    /// </summary>
    public ObservableCollection<StepModel> Steps { get; set; } = [];
}
