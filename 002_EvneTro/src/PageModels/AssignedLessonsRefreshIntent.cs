namespace EvneTro.PageModels;

/// <summary>
/// Asks the lessons tab to reload the assigned lessons.
/// </summary>
public sealed record AssignedLessonsRefreshIntent;
