/*
 * Bindable state of one lesson in a content area list, with a command that leaves opening or
 * assigning the lesson to the assigner passed in.
 */
using IxtaTra.Client.Models.Lesson;
using EvneTro.Models;
using MongoDB.Bson;

namespace EvneTro.ViewModels.ContentArea;

public sealed partial class ContentAreaLessonViewModel : ObservableObject, ITitleDescription
{
    [ObservableProperty] private ObjectId _id;

    [ObservableProperty] private string _title = string.Empty;

    [ObservableProperty] private string _description = string.Empty;

    [ObservableProperty] private LessonContentArea _contentArea = new(string.Empty, string.Empty);

    [ObservableProperty] private ObjectId? _rootContentId;

    [ObservableProperty] private ObjectId? _currentStepId;

    /// <summary>
    /// Changing this also raises a change for HasProgress: a value of 0 gives false, and 15 gives
    /// true.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasProgress))]
    private int _completionPercentage;

    [ObservableProperty] private bool _isAssignedByStaff;

    /// <summary>
    /// A library lesson is not assigned yet: opening it asks to assign a copy first.
    /// </summary>
    [ObservableProperty] private bool _isLibraryLesson;

    public bool HasProgress => CompletionPercentage > 0;

    /// <summary>
    /// The assigner arrives as the command parameter.
    /// </summary>
    [RelayCommand]
    public Task OpenLessonAsync(ILessonAssigner assigner) => assigner.OpenOrAssignLessonAsync(this);
}
