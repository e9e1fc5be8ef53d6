/*
 * Keeps three views of one loaded list of assigned lessons: pending lessons to continue, a
 * top-level to-do list and completed lessons. RefreshLessonsAsync fills that list from the lesson
 * service and rebuilds all three views through the Project* filters. SelfAssignLesson and progress
 * messages change the list in place and rebuild only the views the change can affect. Clear
 * empties everything and resets IsInitialized, so the next InitializeAsync loads again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using EvneTro.Messages.Lesson;
using EvneTro.Models.Lesson;
using EvneTro.Services;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Bson;
using Nalu;

namespace EvneTro.ViewModels;

public sealed partial class AssignedLessonsViewModel : LessonsViewModelBase, IAssignedLessonsViewModel, IRecipient<LessonProgressMessage>
{
    private readonly IServiceProvider _serviceProvider;

    [ObservableProperty]
    private bool _isInitialized;

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private bool _noPendingLessons;

    /// <summary>
    /// Gets the pending lessons of the user, sorted in context of a "continue where you left off" experience.
    /// </summary>
    public PositionAwareObservableCollection<LessonViewModel> PendingLessons { get; }

    /// <summary>
    /// Gets the todo lessons of the user, ordered by completion percentage (descending).
    /// </summary>
    public PositionAwareObservableCollection<LessonViewModel> TodoLessons { get; }

    /// <summary>
    /// Gets the completed lessons of the user, ordered by first completion date (descending).
    /// </summary>
    public PositionAwareObservableCollection<LessonViewModel> CompletedLessons { get; }

    public AssignedLessonsViewModel
        (
            INavigationService navigationService,
            IServiceProvider serviceProvider,
            IMessenger messenger
        ) : base(navigationService)
    {
        _serviceProvider = serviceProvider;

        PendingLessons = [];
        TodoLessons = [];
        CompletedLessons = [];

        messenger.Register<LessonProgressMessage, LessonProgressMessageUnit>(this, default);
    }

    /// <summary>
    /// Loads only when nothing has been loaded yet or after Clear, and returns at once if a refresh
    /// is already running.
    /// </summary>
    public async Task InitializeAsync()
    {
        if (IsLoading)
        {
            return;
        }

        if (_rawLessons.Count == 0 || !IsInitialized)
        {
            await RefreshLessonsAsync()
                .ConfigureAwait(false);
        }
    }

    public void Clear()
    {
        // Resetting IsInitialized makes the next InitializeAsync reload even if the lesson list is
        // later refilled.
        IsInitialized = false;
        NoPendingLessons = true;

        _rawLessons.Clear();
        PendingLessons.Clear();
        TodoLessons.Clear();
        CompletedLessons.Clear();
    }

    [RelayCommand]
    public async Task RefreshLessonsAsync()
    {
        IsLoading = true;

        // Using a lazy call here breaks a circular dependency since the lesson service has the same dependency
        var lessonService = new Lazy<ILessonService>(_serviceProvider.GetService<ILessonService>);
        _rawLessons = await lessonService.Value.LoadAssignedLessonsAsync()
            .ConfigureAwait(false);

        // Each view is rebuilt from the full list, so a lesson can appear in more than one of
        // them, such as a lesson inside a module that is pending but never in the to-do list.
        CompletedLessons.Replace(ProjectCompletedLessons());
        TodoLessons.Replace(ProjectTodoLessons());
        PendingLessons.Replace(ProjectPendingLessons());

        // NoPendingLessons is set before IsInitialized, so when the view reports itself
        // initialized, the empty-state flag already matches the new list.
        NoPendingLessons = PendingLessons.Count == 0;
        IsLoading = false;
        IsInitialized = true;
    }

    public void SelfAssignLesson(SelfAssignedLessonPayload payload)
    {
        LessonViewModel selfAssignedLesson = new LessonViewModel
        {
            Id = payload.Id,
            Title = payload.Title,
            Description = payload.Description,
            RootContentId = payload.RootContentId,
            ContentArea = payload.ContentArea,
            IsAssigned = true,
            IsSelfAssigned = true,
            IsModule = false,
            ModuleId = null,
            ContainedLessonsCount = 0,
            CurrentStepId = null,
            CompletionPercentage = 0,
            FirstCompletedDate = null
        };

        // The new lesson has no completion date and is not a module, so it always qualifies as
        // pending; the to-do projection excludes self-assigned lessons and the completed
        // projection needs a completion date, so only the pending list is rebuilt.
        NoPendingLessons = false;

        _rawLessons.Add(selfAssignedLesson);

        PendingLessons.Replace(ProjectPendingLessons());
    }

    public void Receive(LessonProgressMessage message)
    {
        LessonProgress progressReport = message.Value;

        // Reports for lessons that are not in the loaded list are ignored.
        LessonViewModel? lesson = _rawLessons.FirstOrDefault(lesson => lesson.Id == progressReport.LessonId);
        if (lesson is null)
        {
            return;
        }

        lesson.CurrentStepId = progressReport.CurrentStepId;
        lesson.CompletionPercentage = progressReport.CompletionPercentage;

        // If a lesson has been completed for the first time, we need to update the lists
        if (progressReport.CompletionPercentage == 100 && progressReport.HasNeverBeenCompleted)
        {
            // The completion date comes from the report, so the completed list is ordered by when
            // the lesson was finished.
            lesson.FirstCompletedDate = progressReport.UpdateDate;

            CompletedLessons.Replace(ProjectCompletedLessons());
            // Removing the lesson is enough here because a completion date now excludes it from
            // the pending projection, and the remaining lessons keep their relative order.
            PendingLessons.Remove(lesson);
            NoPendingLessons = PendingLessons.Count == 0;
        }
        else
        {
            // A new percentage can move the lesson within the continue order, so the pending list
            // is rebuilt instead of being edited.
            PendingLessons.Replace(ProjectPendingLessons());
        }

        if (!lesson.IsSelfAssigned)
        {
            // Self-assigned lessons never appear in the to-do projection, so their progress has no
            // effect on it.
            TodoLessons.Replace(ProjectTodoLessons());
        }
    }

    private IEnumerable<LessonViewModel> ProjectPendingLessons()
    {
        // Lessons inside modules stay in this list; only module containers are left out.
        return _rawLessons.Where(lesson =>
                lesson.FirstCompletedDate is null &&
                !lesson.IsModule)
            .OrderContinueLessons();
    }

    private IEnumerable<LessonViewModel> ProjectTodoLessons()
    {
        // Only top-level lessons the user did not pick themselves: ModuleId must be null, and
        // IsSelfAssigned must be false.
        return _rawLessons.Where(lesson =>
            lesson.FirstCompletedDate is null &&
            lesson.ModuleId is null &&
            !lesson.IsSelfAssigned)
            .OrderTodoLessons();
    }

    private IEnumerable<LessonViewModel> ProjectCompletedLessons()
    {
        return _rawLessons.Where(lesson =>
            lesson.FirstCompletedDate is not null &&
            lesson.ModuleId is null)
            .OrderCompletedLessons();
    }
}
