namespace EvneTro.ViewModels.ContentArea;

/// <summary>
/// Lessons is replaced as a whole when its order changes, so the setter notifies.
/// </summary>
public sealed partial class LessonsContentAreaViewModel : ObservableObject
{
    public required string Id { get; init; }

    public required string Title { get; init; }

    [ObservableProperty] private ObservableCollection<ContentAreaLessonViewModel> _lessons = [];
}
