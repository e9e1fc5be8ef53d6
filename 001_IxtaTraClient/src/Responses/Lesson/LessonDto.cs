/*
 * Carries a lesson's data as init-only properties keyed by MongoDB ObjectId values, so most fields
 * are fixed once the object is built.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Lesson;
using MongoDB.Bson;

namespace IxtaTra.Client.Responses.Lesson;

[ExcludeFromCodeCoverage]
public sealed class LessonDto
{
    public ObjectId Id { get; init; }
    public required string Title { get; init; }
    public string? Description { get; init; }
   
    public bool IsAssigned { get; init; }
    /// <summary>
    /// Unlike its siblings, this has a public setter and can change after construction.
    /// </summary>
    public bool IsModule { get; set; }
    /// <summary>
    /// Nullable, so a missing reference reads as null.
    /// </summary>
    public ObjectId? ModuleId { get; init; }
    public ObjectId? RootContentId { get; init; }
    public bool IsSelfAssigned { get; init; }
    public required LessonContentArea ContentArea { get; init; }
    public ObjectId? CurrentStepId { get; init; }
    public int CompletionPercentage { get; init; }
    public DateTime? FirstCompletedDate { get; init; }
}
