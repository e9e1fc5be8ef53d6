using EvneTro.ViewModels;

namespace EvneTro.PageModels;

/// <summary>
/// The "continue" row on top of the browse tab; shares the pending list of the assigned lessons.
/// </summary>
public sealed class PendingLessonAreaViewModel
{
    public required PositionAwareObservableCollection<LessonViewModel> Lessons { get; init; }
}
