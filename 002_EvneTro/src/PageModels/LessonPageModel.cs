/*
 * Drives a lesson page that loads a lesson by id when the page appears, picks the starting step
 * and moves through the steps with back and next commands. Each forward move first saves progress
 * through the lesson service, and the page moves on only when a response comes back. That response
 * is broadcast over the messenger. The last step navigates to a completion page. Time spent is
 * measured from a start timestamp and queued as a lesson activity when the page disappears or the
 * app goes to the background.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaTra.Client.Models.Lesson;
using IxtaTra.Client.Models.LessonActivity;
using IxtaTra.Client.Responses.Lesson;
using EvneTro.I18n;
using EvneTro.Messages;
using EvneTro.Messages.Lesson;
using EvneTro.Messages.LessonModule;
using EvneTro.Models.Lesson;
using EvneTro.Models.ModuleLesson;
using EvneTro.PageModels.Lesson;
using EvneTro.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Dispatching;
using MongoDB.Bson;
using Nalu;

namespace EvneTro.PageModels;

public sealed partial class LessonPageModel
    : ObservableObject, IAppearingAware<LessonIntent>, IDisappearingAware, IRecipient<ApplicationStateChangedMessage>,
        IDisposable
{
    private readonly ILessonService _lessonService;
    private readonly IDeferredProcedures _deferredProcedures;
    private readonly TimeProvider _timeProvider;
    private readonly IMessenger _messenger;
    private readonly INavigationService _navigationService;
    private readonly IDispatcher _dispatcher;

    /// <summary>
    /// Starts true, so StepCounter is empty and both commands stay disabled until OnAppearingAsync
    /// finishes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StepCounter))]
    private bool _isLoading = true;

    /// <summary>
    /// UTC start of the current activity window, set on appearing and on any non-background state
    /// message.
    /// </summary>
    private DateTime _startTime;
    /// <summary>
    /// Seeded from the intent and set after the last step is finished. It picks the RepeatCompleted
    /// status and is passed negated into progress messages.
    /// </summary>
    private bool _hasBeenCompletedOnce;
    private NextModuleLesson? _nextModuleLesson;

    [ObservableProperty]
    private bool _isSavingLessonProgress;

    [ObservableProperty]
    private LessonModel _lesson = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StepTitle))]
    private StepModel _selectedStep;

    /// <summary>
    /// Stays -1 until a lesson with steps loads, and remains -1 for a lesson without steps.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StepCounter))]
    [NotifyPropertyChangedFor(nameof(NextBtnText))]
    private int _stepPosition = -1;

    public LessonPageModel(ILessonService lessonService, IDeferredProcedures deferredProcedures,
        TimeProvider timeProvider, IMessenger messenger, INavigationService navigationService, IDispatcher dispatcher)
    {
        _lessonService = lessonService;
        _deferredProcedures = deferredProcedures;
        _timeProvider = timeProvider;
        _messenger = messenger;
        _navigationService = navigationService;
        _dispatcher = dispatcher;
        // This registration is undone in Dispose.
        _messenger.Register<ApplicationStateChangedMessage>(this);
    }

    /// <summary>
    /// With 4 steps, position 3 shows Finish and positions 0 to 2 show Next.
    /// </summary>
    public string NextBtnText => StepPosition != Lesson.Steps.Count - 1 ? Texts.Next : Texts.Finish;

    public string StepTitle => SelectedStep?.Title ?? string.Empty;

    public string StepCounter
    {
        get
        {
            if (IsLoading)
            {
                return string.Empty;
            }

            // Position 2 of 5 steps shows "3 / 5".
            return Lesson.Steps.Count != 0 ? $"{StepPosition + 1} / {Lesson.Steps.Count}" : Texts.NoSteps;
        }
    }

    public bool CanMoveBack => !IsLoading && StepPosition > 0;

    /// <summary>
    /// The position clause holds for any index inside the step list. The checks on loading, saving
    /// and non-empty steps do the actual gating.
    /// </summary>
    public bool CanMoveNext => !IsLoading
                               && !IsSavingLessonProgress
                               && Lesson.Steps.Count != 0
                               && (StepPosition == 0 || StepPosition <= Lesson.Steps.Count - 1);

    [ExcludeFromCodeCoverage (Justification = "Can't test generated code methods calls")]
    private void NotifyButtonsCanExecuteChanged()
    {
        nextBtnClickCommand?.NotifyCanExecuteChanged();
        backBtnClickCommand?.NotifyCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(CanMoveBack))]
    private void BackBtnClick()
    {
        // Clamped at 0, although CanMoveBack already requires a position above 0.
        StepPosition = Math.Max(0, StepPosition - 1);
        SelectedStep = Lesson.Steps[StepPosition];
        NotifyButtonsCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(CanMoveNext))]
    public async Task NextBtnClick()
    {
        IsSavingLessonProgress = true;
        var progress = await _lessonService.UpdateLessonProgressAsync(Lesson.Id, SelectedStep.Id);
        // Cleared before the null check, so the flag resets whenever the save call returns.
        IsSavingLessonProgress = false;
        // A null result leaves the position unchanged.
        if (progress is not { } lessonProgression)
        {
            return;
        }

        if (StepPosition == Lesson.Steps.Count - 1)
        {
            // A completed lesson is reported with its first step's id and the completed flag set.
            NotifyLessonProgress(Lesson.Steps.First().Id, true, lessonProgression);
            // Set after notifying, so a first completion still sends true for the negated flag.
            _hasBeenCompletedOnce = true;
            var intent = new LessonCompleteIntent(Lesson.ParentId, Lesson.Id, Lesson.Title ?? string.Empty,
                _nextModuleLesson);
            // Pops this page and pushes the completion page in one navigation.
            await _navigationService.GoToAsync(Navigation.Relative()
                .Pop()
                .Push<LessonCompletePageModel>()
                .WithIntent(intent));
        }
        else
        {
            // Math.Min keeps the index inside the step list.
            StepPosition = Math.Min(StepPosition + 1, Lesson.Steps.Count - 1);
            SelectedStep = Lesson.Steps[StepPosition];
            NotifyLessonProgress(SelectedStep.Id, false, lessonProgression);
            NotifyButtonsCanExecuteChanged();
        }
    }

    private void NotifyLessonProgress(ObjectId currentStepId, bool isLessonCompleted,
        UpdateLessonProgressResponse progress)
    {
        // A lesson with a parent also sends two messages. One is parent-level progress with the
        // module percentage (0 when absent) and an empty step id. The other is a module message
        // for this lesson and step.
        if (Lesson.ParentId != null)
        {
            _messenger.Send(new LessonProgressMessage(new LessonProgress(Lesson.ParentId.Value, ObjectId.Empty,
                progress.ModuleCompletionPercentage.GetValueOrDefault(), !_hasBeenCompletedOnce, Lesson.RepertoireId,
                progress.UpdateDate)), default(LessonProgressMessageUnit));
            _messenger.Send(new LessonModuleProgressMessage(new LessonModuleProgress(Lesson.Id, currentStepId,
                isLessonCompleted)), default(LessonModuleProgressMessageUnit));
        }

        // The lesson's own progress is sent whether or not a parent exists.
        _messenger.Send(new LessonProgressMessage(new LessonProgress(Lesson.Id, currentStepId,
            progress.CompletionPercentage, !_hasBeenCompletedOnce, Lesson.RepertoireId, progress.UpdateDate)),
            default(LessonProgressMessageUnit));
    }

    private void TryCompleteLessonActivity(LessonActivityStatus status)
    {
        // Nothing is queued for a lesson whose id is empty.
        if (Lesson.Id == ObjectId.Empty)
        {
            return;
        }

        var invocation = new CreateLessonActivityInvocation
        {
            LessonId = Lesson.Id,
            StartTime = _startTime,
            EndTime = _timeProvider.GetUtcNow().DateTime,
            LessonStatus = status
        };

        // Queued as a deferred procedure rather than sent directly, with a text formatted from the
        // lesson title.
        _deferredProcedures.EnqueueAsync(new InvocationTrigger(invocation,
            string.Format(Texts.TrackingLessonActivity, Lesson.Title)));
    }

    public async ValueTask OnAppearingAsync(LessonIntent intent)
    {
        // Recorded before the fetch, so loading time counts toward the activity.
        _startTime = _timeProvider.GetUtcNow().DateTime;
        _hasBeenCompletedOnce = intent.HasBeenCompletedOnce;
        _nextModuleLesson = intent.NextLesson;

        var lesson = await _lessonService.FetchLessonByIdAsync(intent.LessonId);
        if (lesson is null)
        {
            // When the lesson is not found, popping the page is dispatched and IsLoading stays
            // true, which keeps the commands disabled.
            _dispatcher.Dispatch([ExcludeFromCodeCoverage(Justification = "dispatch can't be tested reliably")] () =>
                _navigationService.GoToAsync(Navigation.Relative().Pop()));
            return;
        }

        Lesson = lesson;
        if (Lesson.Steps.Count > 0)
        {
            // Resumes at the intent's step when it exists in the list, otherwise at the first
            // step.
            SelectedStep = Lesson.Steps.FirstOrDefault(step => step.Id == intent.CurrentStepId)
                           ?? Lesson.Steps.First();
            StepPosition = Lesson.Steps.IndexOf(SelectedStep);
        }

        IsLoading = false;
        NotifyButtonsCanExecuteChanged();
    }

    public ValueTask OnDisappearingAsync()
    {
        // The status depends on whether the lesson was completed before or during this visit.
        TryCompleteLessonActivity(_hasBeenCompletedOnce
            ? LessonActivityStatus.RepeatCompleted
            : LessonActivityStatus.Completed);
        return ValueTask.CompletedTask;
    }

    public void Receive(ApplicationStateChangedMessage message)
    {
        // Going to the background closes the activity window. Any other state restarts it, so
        // background time falls outside the next activity.
        if (message.Value == ApplicationState.Background)
        {
            TryCompleteLessonActivity(_hasBeenCompletedOnce
                ? LessonActivityStatus.RepeatCompleted
                : LessonActivityStatus.Completed);
        }
        else
        {
            _startTime = _timeProvider.GetUtcNow().DateTime;
        }
    }

    public void Dispose() => _messenger.UnregisterAll(this);
}
