using MongoDB.Bson;

namespace IxtaTra.Client.Models.ContentArea;

/// <summary>
/// A simplified lesson response for content area widget
/// </summary>
public sealed class ContentAreaLesson
{
	public required ObjectId Id { get; set; }
	public ObjectId? RootContentId { get; set; }
	public required string Title { get; set; }
	public string? Description { get; set; }
	public ObjectId? CurrentStepId { get; set; }
	/// <summary>
	/// A whole number, and nothing here limits its range.
	/// </summary>
	public int CompletionPercentage { get; set; }
	public bool IsAssignedByStaff { get; set; }
	public bool IsLibraryLesson { get; set; }
}

/// <summary>
/// Combined response with content area info and lessons
/// </summary>
public sealed class ContentAreaWithLessons
{
	/// <summary>
	/// Unlike the lesson IDs, this ID is a plain string, not an ObjectId.
	/// </summary>
	public required string Id { get; set; }
	public required string Title { get; set; }
	public required IReadOnlyList<ContentAreaLesson> Lessons { get; set; }
}
