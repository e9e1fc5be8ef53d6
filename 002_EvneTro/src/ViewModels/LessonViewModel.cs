/*
 * Represents one lesson or module for display. Fields fixed at creation are required, while
 * assignment, progress and list position are observable and can change later. A header text is
 * derived from the module flag and the number of contained lessons. Both commands pass the item
 * itself to the opener or assigner given as the command parameter.
 */
using IxtaTra.Client.Models.Lesson;
using EvneTro.I18n;
using EvneTro.Models;
using MongoDB.Bson;

namespace EvneTro.ViewModels;

public sealed partial class LessonViewModel
    : ObservableObject
    , ICollectionPositionAware
    , ITitleDescription
{
    public required ObjectId Id { get; set; }

    public required string Title { get; set; }

    public required string Description { get; set; }

    public required bool IsModule { get; set; }

    public required ObjectId? ModuleId { get; set; }

    public required ObjectId? RootContentId { get; set; }

    public required LessonContentArea ContentArea { get; set; }

    public required int ContainedLessonsCount { get; set; }

    /// <summary>
    /// A module with exactly one contained lesson gets the singular format and a module with, say,
    /// 3 gets the plural format filled with 3. A module with zero or fewer gets the plain module
    /// label. A non-module always gets the lesson label, whatever its count.
    /// </summary>
    public string LessonHeader =>
        IsModule switch
        {
            true when ContainedLessonsCount > 0 && ContainedLessonsCount <= 1 =>
            CompositeFormat.Parse(Texts.ContainedLessonFormat) switch { var format =>
                string.Format(CultureInfo.InvariantCulture, format, ContainedLessonsCount)},
            true when ContainedLessonsCount > 0 =>
            CompositeFormat.Parse(Texts.ContainedLessonsFormat) switch { var format =>
                string.Format(CultureInfo.InvariantCulture, format, ContainedLessonsCount)},
            true => Texts.Module,
            false => Texts.Lesson
        };

    [ObservableProperty]
    private bool _isAssigned;

    [ObservableProperty]
    private bool _isSelfAssigned;

    [ObservableProperty]
    private DateTime? _firstCompletedDate;

    [ObservableProperty]
    private ObjectId? _currentStepId;

    [ObservableProperty]
    private int _completionPercentage;

    /// <summary>
    /// Updated by PositionAwareObservableCollection as items are inserted, added or removed, so it
    /// marks whether the item is first or last.
    /// </summary>
    [ObservableProperty]
    private CollectionItemPosition _collectionPosition;

    [RelayCommand]
    public Task OpenLessonAsync(ILessonOpener<LessonViewModel> opener) =>
        opener.OpenLessonAsync(this);

    [RelayCommand]
    public Task OpenOrAssignLessonAsync(ILessonAssigner assigner) =>
        assigner.OpenOrAssignLessonAsync(this);
}
