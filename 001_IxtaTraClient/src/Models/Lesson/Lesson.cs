/*
 * Holds one lesson as a mutable class: its identity, progress toward completion, type, staff
 * assignment and how many lessons it contains.
 */
namespace IxtaTra.Client.Models.Lesson;

public sealed class Lesson
{
    /// <summary>
    /// Id and Title default to empty strings rather than null.
    /// </summary>
    public string Id { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string? CurrentStepId { get; set; }
    public int CompletionPercentage { get; set; }
    public DateTime? FirstCompletedDate { get; set; }
    public string? Repertoire { get; set; }
    public LessonType Type { get; set; }
    public bool IsAssignedByStaff { get; set; }
    public int ContainedLessonsCount { get; set; }
}
