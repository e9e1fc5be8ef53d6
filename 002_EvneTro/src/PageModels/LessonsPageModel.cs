/*
 * Serves a tabbed lessons screen. The Browse tab's content areas load lazily the first time that
 * tab is selected. Picking a lesson goes through OpenOrAssignLessonAsync, which either navigates
 * at once or opens an assignment popup whose confirm step runs GoToLessonAsync. That method
 * self-assigns library lessons through the lesson service and mirrors the result into the
 * assigned-lessons and search view models and the loaded browse areas before pushing the lesson
 * page. Lesson progress messages received from the messenger update matching browse lessons until
 * Dispose unregisters.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Core.Extensions;
using EvneTro.Messages.Lesson;
using EvneTro.Models;
using EvneTro.Models.Lesson;
using EvneTro.Models.ModuleLesson;
using EvneTro.PageModels.LessonModule;
using EvneTro.Services;
using EvneTro.ViewModels;
using EvneTro.ViewModels.ContentArea;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Dispatching;
using Nalu;

namespace EvneTro.PageModels;

public sealed partial class LessonsPageModel :
    ObservableObject,
    IAppearingAware<LessonTab>,
    IAppearingAware<AssignedLessonsRefreshIntent>,
    IAppearingAware,
    IDisappearingAware,
    IDisposable,
    IRecipient<LessonProgressMessage>,
    Pages.Lesson.Views.ILessonAssignmentPopupData,
    ViewModels.ILessonAssigner,
    ViewModels.ILessonOpener<LessonViewModel>
{
    [ObservableProperty]
    private LessonTab _selectedIndex;

    [ObservableProperty]
    private bool _isBrowseAreasRefreshing;

    [ObservableProperty]
    private bool _browseAreasLoaded;

    /// <summary>
    /// Not observable, so the view never sees it; it only stops OnSelectedIndexChanged from
    /// starting a second load while one is in flight.
    /// </summary>
    private bool _isBrowseAreasLoading;

    /// <summary>
    /// Holds mixed items: a pending-lessons area first, then the service's content areas, then a
    /// trailing Spacer; the whole collection is replaced on each load.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<object> _browseAreas = [];

    [ObservableProperty]
    private ITitleDescription? _selectedLesson;

    /// <summary>
    /// True while GoToLessonAsync runs, so both commands are disabled and a second tap cannot start
    /// a second self-assignment.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotPendingLessonAssignment))]
    [NotifyCanExecuteChangedFor(nameof(CloseAssignmentPopupCommand), nameof(GoToLessonCommand))]
    private bool _isPendingLessonAssignment;

    [ObservableProperty]
    private bool _isAssignmentPopupOpen;

    private readonly ILessonService _lessonService;
    private readonly IContentAreaService _contentAreaService;
    private readonly INavigationService _navigationService;
    private readonly IDispatcher _dispatcher;
    private readonly IMessenger _messenger;

    public bool IsNotPendingLessonAssignment => !IsPendingLessonAssignment;

    public IAssignedLessonsViewModel AssignedLessons { get; }
    public ILessonSearchViewModel LessonSearch { get; }

    public LessonsPageModel(
        ILessonService lessonService,
        INavigationService navigationService,
        IMessenger messenger,
        IContentAreaService contentAreaService,
        IAssignedLessonsViewModel assignedLessonsViewModel,
        ILessonSearchViewModel lessonSearchViewModel,
        IDispatcher dispatcher
    )
    {
        _lessonService = lessonService;
        AssignedLessons = assignedLessonsViewModel;
        LessonSearch = lessonSearchViewModel;
        _dispatcher = dispatcher;
        _navigationService = navigationService;
        _messenger = messenger;
        _contentAreaService = contentAreaService;

        // Registered with the default token of type LessonProgressMessageUnit, so only messages
        // sent on that channel reach Receive.
        _messenger.Register<LessonProgressMessage, LessonProgressMessageUnit>(this, default);
    }

    [RelayCommand(CanExecute = nameof(IsNotPendingLessonAssignment))]
    public void CloseAssignmentPopup()
    {
        IsAssignmentPopupOpen = false;
        // Clearing the selection here means a later GoToLessonAsync without a new selection
        // matches no branch and does nothing.
        SelectedLesson = null;
    }

    public async Task OpenOrAssignLessonAsync(ITitleDescription lesson)
    {
        SelectedLesson = lesson;

        // Non-library content-area lessons and assigned lesson view models skip the popup; for
        // example, a ContentAreaLessonViewModel with IsLibraryLesson true opens the popup.
        var isAlreadyAssigned = lesson is ContentAreaLessonViewModel { IsLibraryLesson: false } ||
                                (lesson is LessonViewModel { IsAssigned: true });

        if (isAlreadyAssigned)
        {
            await GoToLessonAsync();
        }
        else
        {
            IsAssignmentPopupOpen = true;
        }
    }

    [RelayCommand(CanExecute = nameof(IsNotPendingLessonAssignment))]
    public async Task GoToLessonAsync()
    {
        // Set before the first await so the command's CanExecute turns false for the whole
        // operation.
        IsPendingLessonAssignment = true;

        if (SelectedLesson is ContentAreaLessonViewModel lesson)
        {
            await GoToContentAreaLessonAsync(lesson);
        }

        // The content-area path above runs first; the LessonViewModel checks below then decide
        // between opening an assigned lesson and self-assigning a library one.
        if (SelectedLesson is LessonViewModel { IsAssigned: true } lessonWithinAssignedLessons)
        {
            await AssignedLessons.OpenLessonAsync(lessonWithinAssignedLessons);
        }
        else if (SelectedLesson is LessonViewModel libraryLesson && !libraryLesson.IsAssigned)
        {
            var result =
                await _lessonService.SelfAssignLessonAsync(libraryLesson.Id);

            // A null result means no assignment was made, so the flag is cleared and no view model
            // is changed or page pushed.
            if (result is null)
            {
                IsPendingLessonAssignment = false;
                return;
            }

            var (lessonId, rootContentId) = result.Value;
            // The payload keeps the library lesson's RootContentId and title, but uses the new
            // lessonId returned by the service.
            AssignedLessons.SelfAssignLesson(new SelfAssignedLessonPayload(
                lessonId,
                libraryLesson.Title,
                libraryLesson.Description,
                libraryLesson.RootContentId,
                libraryLesson.ContentArea));

            // Search is given both the library id and the new lesson id, so it can swap its entry
            // over to the assigned copy.
            LessonSearch.SelfAssignLesson(libraryLesson.Id, lessonId, rootContentId);

            var intent = new LessonIntent(lessonId);
            await _navigationService.GoToAsync(
                Navigation.Relative().Push<LessonPageModel>().WithIntent(intent)
            );
        }

        IsPendingLessonAssignment = false;
    }

    private async Task GoToContentAreaLessonAsync(ContentAreaLessonViewModel lesson)
    {
        if (lesson.IsLibraryLesson)
        {
            var result = await _lessonService.SelfAssignLessonAsync(lesson.Id);

            // Returns without navigating; the caller still clears IsPendingLessonAssignment
            // afterwards.
            if (result is null)
                return;

            var (lessonId, rootContentId) = result.Value;

            // Runs before the assigned-lessons update, so the browse list already shows the
            // assigned copy when the page is pushed.
            DeduplicateAssignedLesson(lesson, rootContentId, lessonId);
            AssignedLessons.SelfAssignLesson(new SelfAssignedLessonPayload(
                lessonId,
                lesson.Title,
                lesson.Description,
                lesson.RootContentId,
                lesson.ContentArea));

            var intent = new LessonIntent(lessonId);
            await _navigationService.GoToAsync(
                Navigation.Relative().Push<LessonPageModel>().WithIntent(intent)
            );

            return;
        }

        // Completion counts only at exactly 100, so 99 opens as in progress.
        var assignedLessonIntent = new LessonIntent(
            lesson.Id,
            lesson.CurrentStepId,
            lesson.CompletionPercentage == 100);

        await _navigationService.GoToAsync(
            Navigation.Relative().Push<LessonPageModel>().WithIntent(assignedLessonIntent)
        );
    }

    /// <summary>
    /// Rewrites the matching browse entry in place so it represents the new assignment rather than
    /// showing a duplicate. First throws if the area or lesson is missing, so the browse areas must
    /// already be loaded.
    /// </summary>
    private void DeduplicateAssignedLesson(
        ContentAreaLessonViewModel libraryLesson,
        MongoDB.Bson.ObjectId? newlyAssignedLessonRootContentId,
        MongoDB.Bson.ObjectId newlyAssignedLessonId)
    {
        var browseArea = BrowseAreas
            .OfType<LessonsContentAreaViewModel>()
            .First(area => area.Id == libraryLesson.ContentArea.Id);

        // Matches either a lesson sharing the root content id or the library entry whose own Id is
        // that root.
        var areaLesson = browseArea.Lessons.First(areaLesson =>
            areaLesson.RootContentId == newlyAssignedLessonRootContentId ||
            areaLesson.Id == newlyAssignedLessonRootContentId);

        areaLesson.Id = newlyAssignedLessonId;
        areaLesson.ContentArea = new(browseArea.Id, browseArea.Title);
        areaLesson.RootContentId = newlyAssignedLessonRootContentId;
        areaLesson.Title = libraryLesson.Title;
        areaLesson.Description = libraryLesson.Description;
        areaLesson.IsAssignedByStaff = false;
        areaLesson.IsLibraryLesson = false;
        areaLesson.CurrentStepId = null;
        areaLesson.CompletionPercentage = 0;

        // Reassigning the collection raises change notification so the view picks up the new
        // order.
        browseArea.Lessons = browseArea.Lessons
            .OrderContentAreaLessons()
            .ToObservableCollection();
    }

    [RelayCommand]
    public async Task ViewAllLessonsInContentAreaAsync(LessonsContentAreaViewModel area)
    {
        var intent = new ContentAreaLessonsIntent(area.Id, area.Title);
        await _navigationService.GoToAsync(
            Navigation
                .Relative()
                .Push<ContentAreaLessonsPageModel>()
                .WithIntent(intent)
        );
    }

    private async Task LoadBrowseAreasAsync()
    {
        var lessonAreas = await _contentAreaService.GetContentAreasLessonsAsync();
        var spacer = new Spacer { Height = 34 };
        var browseAreas = new ObservableCollection<object>();
        // Shares AssignedLessons.PendingLessons by reference, so pending changes show in Browse
        // without a reload.
        browseAreas.Add(new PendingLessonAreaViewModel { Lessons = AssignedLessons.PendingLessons });
        foreach (var area in lessonAreas)
            browseAreas.Add(area);

        browseAreas.Add(spacer);
        BrowseAreas = browseAreas;
        // Clearing all three flags lets OnSelectedIndexChanged skip later loads while allowing a
        // pull-to-refresh to end.
        _isBrowseAreasLoading = false;
        BrowseAreasLoaded = true;
        IsBrowseAreasRefreshing = false;
    }

    [RelayCommand]
    public async Task RefreshBrowseAreasAsync()
    {
        await LoadBrowseAreasAsync();

        // An async void local function so it can be handed to the dispatcher. It clears
        // IsBrowseAreasRefreshing again once the assigned lessons have refreshed.
        [ExcludeFromCodeCoverage(Justification = "dispatch can't be tested reliably")]
        async void RefreshAssignedLessons()
        {
            await AssignedLessons.RefreshLessonsAsync();
            IsBrowseAreasRefreshing = false;
        }

        // Queued after the browse load finishes, so the assigned lessons refresh after the areas
        // are replaced.
        _dispatcher.Dispatch(RefreshAssignedLessons);
    }

    [RelayCommand]
    public async Task OpenLessonAsync(LessonViewModel viewModel)
    {
        // Modules open a list of their lessons instead of the lesson page.
        if (viewModel.IsModule)
        {
            var intent = new LessonsWithinModuleIntent(viewModel.Id, viewModel.Title);
            await _navigationService.GoToAsync(
                Navigation.Relative().Push<LessonsWithinModulePageModel>().WithIntent(intent)
            );

            return;
        }

        // The completed flag comes from the current tab here, not from a percentage.
        var createIntent = new LessonIntent(
            viewModel.Id,
            viewModel.CurrentStepId,
            SelectedIndex is LessonTab.Completed
        );
        await _navigationService.GoToAsync(
            Navigation.Relative().Push<LessonPageModel>().WithIntent(createIntent)
        );
    }

    public void Receive(LessonProgressMessage message)
    {
        var progressReport = message.Value;
        // Only LessonsContentAreaViewModel items can match; the pending area and spacer are
        // skipped by the pattern.
        var lessonArea = BrowseAreas.FirstOrDefault(area =>
            area is LessonsContentAreaViewModel { Id: var areaId } &&
            areaId == progressReport.ContentAreaId
        ) as LessonsContentAreaViewModel;
        var lesson = lessonArea?.Lessons.FirstOrDefault(x => x.Id == progressReport.LessonId);

        // No match, for example before Browse has ever loaded, means the message is ignored.
        if (lesson is null)
            return;

        lesson.CurrentStepId = progressReport.CurrentStepId;

        // The step is always updated, but the percentage and sort order change only for lessons
        // never completed before.
        if (progressReport.HasNeverBeenCompleted)
        {
            lesson.CompletionPercentage = progressReport.CompletionPercentage;
            lessonArea!.Lessons = lessonArea.Lessons
                .OrderContentAreaLessons()
                .ToObservableCollection();
        }
    }

    partial void OnSelectedIndexChanged(LessonTab value)
    {
        // Loads only when switching to Browse and no load, refresh or earlier success has
        // happened.
        if (value != LessonTab.Browse || BrowseAreasLoaded || _isBrowseAreasLoading || IsBrowseAreasRefreshing) 
            return;
        
        _isBrowseAreasLoading = true;
        // Fire-and-forget; the loading flag set just above guards against overlapping calls.
        _ = LoadBrowseAreasAsync();
    }

    public ValueTask OnAppearingAsync(LessonTab intent)
    {
        // Setting the tab here can itself start the browse load through OnSelectedIndexChanged.
        SelectedIndex = intent;
        return OnAppearingAsync();
    }

    public ValueTask OnAppearingAsync(AssignedLessonsRefreshIntent intent)
    {
        // The refresh is started but not awaited before the shared appearing logic runs.
        _ = AssignedLessons.RefreshLessonsAsync();
        return OnAppearingAsync();
    }

    public ValueTask OnAppearingAsync()
    {
        AssignedLessons.InitializeAsync();
        return ValueTask.CompletedTask;
    }

    public ValueTask OnDisappearingAsync()
    {
        // Leaving the page closes the popup and drops the selection, unless an assignment is still
        // pending.
        CloseAssignmentPopup();
        return ValueTask.CompletedTask;
    }

    public void Dispose()
    {
        // Pairs with the registration in the constructor so the messenger stops delivering
        // progress messages to this instance.
        _messenger.UnregisterAll(this);
    }
}
