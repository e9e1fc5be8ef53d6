/*
 * Lists the lessons of one content area and lets the user open them. Assigned lessons open
 * directly, while library lessons first show an assignment popup and are then self-assigned before
 * the lesson page opens. SelectedLesson links the steps: OpenOrAssignLessonAsync sets it,
 * GoToLessonAsync acts on it, and CloseAssignmentPopup clears it. While an assignment or
 * navigation is running, IsPendingLessonAssignment blocks both commands. Progress messages
 * received until Dispose update the matching row in place.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using EvneTro.I18n;
using EvneTro.Messages.Lesson;
using EvneTro.Models;
using EvneTro.Models.Lesson;
using EvneTro.Models.ModuleLesson;
using EvneTro.PageModels.Lesson;
using EvneTro.Pages.Lesson.Views;
using EvneTro.Services;
using EvneTro.ViewModels;
using EvneTro.ViewModels.ContentArea;
using CommunityToolkit.Mvvm.Input;
using Nalu;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvneTro.PageModels;

public sealed partial class ContentAreaLessonsPageModel : ObservableObject,
    IAppearingAware<ContentAreaLessonsIntent>,
    IDisappearingAware,
    IDisposable,
    IRecipient<LessonProgressMessage>,
    ILessonAssignmentPopupData,
    ILessonAssigner
{
    [ObservableProperty] private bool _isLoading = true;
    [ObservableProperty] private string _title = string.Empty;

    /// <summary>
    /// Setting Lessons also raises change notifications for LessonsCount and LessonCountCaption,
    /// because both are computed from it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(LessonsCount))]
    [NotifyPropertyChangedFor(nameof(LessonCountCaption))]
    private IReadOnlyList<ContentAreaLessonViewModel> _lessons = [];

    private readonly IContentAreaService _contentAreaService;
    private readonly ILessonService _lessonService;
    private readonly INavigationService _navigationService;
    private readonly IMessenger _messenger;
    private readonly IAssignedLessonsViewModel _assignedLessons;

    [ObservableProperty] private bool _isAssignmentPopupOpen;

    [ObservableProperty] private ITitleDescription? _selectedLesson;

    /// <summary>
    /// True for the whole run of GoToLessonAsync, which disables the close and go-to commands so a
    /// second tap cannot start another self-assignment or navigation.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotPendingLessonAssignment))]
    [NotifyCanExecuteChangedFor(nameof(CloseAssignmentPopupCommand), nameof(GoToLessonCommand))]
    private bool _isPendingLessonAssignment;

    public bool IsNotPendingLessonAssignment => !IsPendingLessonAssignment;

    public int LessonsCount
    {
        get => Lessons.Count;
    }

    public string LessonCountCaption
    {
        // Exactly one lesson uses the singular caption; 0, 2 or more use the plural, both
        // lowercased.
        get => Lessons.Count == 1 ? Texts.Lesson.ToLower() : Texts.Lessons.ToLower();
    }

    public ContentAreaLessonsPageModel(IContentAreaService contentAreaService, ILessonService lessonService,
        INavigationService navigationService, IAssignedLessonsViewModel assignedLessonsViewModel, IMessenger messenger)
    {
        _contentAreaService = contentAreaService;
        _lessonService = lessonService;
        _navigationService = navigationService;
        _assignedLessons = assignedLessonsViewModel;
        _messenger = messenger;
        // Registered on the default(LessonProgressMessageUnit) channel, so only messages sent with
        // that token reach Receive; the registration lasts until Dispose.
        messenger.Register<LessonProgressMessage, LessonProgressMessageUnit>(this, default(LessonProgressMessageUnit));
    }

    public async ValueTask OnAppearingAsync(ContentAreaLessonsIntent intent)
    {
        IsLoading = true;

        Title = intent.AreaTitle;

        Lessons = await _contentAreaService.GetContentAreaLessonsAsync(intent.AreaId, intent.AreaTitle);

        IsLoading = false;
    }

    [RelayCommand(CanExecute = (nameof(IsNotPendingLessonAssignment)))]
    private void CloseAssignmentPopup()
    {
        IsAssignmentPopupOpen = false;
        SelectedLesson = null;
    }

    public async Task OpenOrAssignLessonAsync(ITitleDescription lesson)
    {
        SelectedLesson = lesson;

        // Only a ContentAreaLessonViewModel that is not a library lesson opens directly; library
        // lessons and any other ITitleDescription open the popup instead.
        if (lesson is ContentAreaLessonViewModel { IsLibraryLesson: false })
        {
            await GoToLessonAsync();
        }
        else
        {
            IsAssignmentPopupOpen = true;
        }
    }

    [RelayCommand(CanExecute = (nameof(IsNotPendingLessonAssignment)))]
    private async Task GoToLessonAsync()
    {
        IsPendingLessonAssignment = true;

        if (SelectedLesson is ContentAreaLessonViewModel lesson)
        {
            if (lesson.IsLibraryLesson)
            {
                var newLesson = await _lessonService.SelfAssignLessonAsync(lesson.Id);

                // A null result means the self-assignment did not happen: the flag is cleared, the
                // row is left as a library lesson and the popup stays open.
                if (newLesson == null)
                {
                    IsPendingLessonAssignment = false;
                    return;
                }

                var (newLessonId, rootContentId) = newLesson.Value;

                // The payload is built before the row is overwritten, so it carries the library
                // lesson's RootContentId rather than the one just returned.
                _assignedLessons.SelfAssignLesson(new SelfAssignedLessonPayload(newLessonId, lesson.Title,
                    lesson.Description, lesson.RootContentId, lesson.ContentArea));

                // The row is rewritten in place as a new self-assigned lesson at 0%, so a later
                // tap takes the direct branch and progress messages for newLessonId find this row.
                lesson.Id = newLessonId;
                lesson.RootContentId = rootContentId;
                lesson.IsAssignedByStaff = false;
                lesson.IsLibraryLesson = false;
                lesson.CurrentStepId = null;
                lesson.CompletionPercentage = 0;

                var nextLesson = new LessonIntent(newLessonId);

                await _navigationService.GoToAsync(Navigation.Relative().Push<LessonPageModel>()
                    .WithIntent(nextLesson));
            }
            else
            {
                // Resumes at CurrentStepId; the third argument is true only when
                // CompletionPercentage is exactly 100.
                var nextLesson = new LessonIntent(lesson.Id, lesson.CurrentStepId, lesson.CompletionPercentage == 100);

                await _navigationService.GoToAsync(Navigation.Relative().Push<LessonPageModel>()
                    .WithIntent(nextLesson));
            }
        }

        // Also reached when SelectedLesson is not a ContentAreaLessonViewModel, in which case
        // nothing else happens.
        IsPendingLessonAssignment = false;
    }

    public ValueTask OnDisappearingAsync()
    {
        // Called directly rather than through the command, so the popup is closed even while an
        // assignment is pending.
        CloseAssignmentPopup();
        return ValueTask.CompletedTask;
    }

    public void Dispose()
    {
        _messenger.UnregisterAll(this);
    }

    public void Receive(LessonProgressMessage message)
    {
        var progressReport = message.Value;

        // Only lessons flagged as never completed take the reported progress; false or null leave
        // the row unchanged, so a finished lesson keeps its 100%.
        if (progressReport.HasNeverBeenCompleted == true)
        {
            var lesson = Lessons.FirstOrDefault(lesson => lesson.Id == progressReport.LessonId);

            if (lesson is not null)
            {
                lesson.CompletionPercentage = progressReport.CompletionPercentage;
                lesson.CurrentStepId = progressReport.CurrentStepId;
            }
        }
    }
}
