/*
 * Shared base for lesson list screens. It navigates to a lesson page, or to the lessons shell tab
 * with a chosen tab intent. Opening an assigned module that has content first shows a shell alert
 * and may navigate back instead of opening the module.
 */
using EvneTro.Models;
using EvneTro.Models.Lesson;
using EvneTro.PageModels;

namespace EvneTro.ViewModels;

public abstract partial class LessonsViewModelBase
    : ObservableObject
    , ILessonsViewModel
    , ILessonOpener<LessonViewModel>
{
    private readonly INavigationService _navigationService;

    protected List<LessonViewModel> _rawLessons = [];

    protected LessonsViewModelBase(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    public async Task OpenLessonAsync(LessonViewModel viewModel)
    {
        // The check short-circuits, so the alert appears only for assigned modules with content.
        // Accepting it runs the go-back and nothing else. Cancelling it, or any other item, falls
        // through and pushes the lesson page.
        if (
            viewModel.IsModule
            && viewModel.ContainedLessonsCount > 0
            && viewModel.IsAssigned == true
            && await ShellAlertAsync(
                title: $"Unable to view sub-content for {viewModel.Title}",
                message: "Please contact your administrator to view and access sub-content.",
                accept: "OK",
                cancel: "Cancel",
                performGoBack: async () => _ = await _navigationService.GoBackAsync()
            )
        )
        {
            // selected module contains some sub-content, current user is assigned AND the alert `OK` option was selected
        }
        else
        {
            // The lesson page is pushed with the intent it reads, resuming at the saved step.
            await _navigationService.GoToAsync(
                Navigation.Relative().Push<LessonPageModel>().WithIntent(new LessonIntent(viewModel.Id, viewModel.CurrentStepId,
                    viewModel.FirstCompletedDate is not null))
            );
        }
    }

    /// <summary>
    /// True when the user accepts; performGoBack then runs.
    /// </summary>
    protected static async Task<bool> ShellAlertAsync(string title, string message, string accept, string cancel,
        Func<Task> performGoBack)
    {
        // performGoBack is awaited before returning, so navigation back has finished by the time
        // the caller sees true.
        var accepted = await Shell.Current.DisplayAlertAsync(title, message, accept, cancel);
        if (accepted)
        {
            await performGoBack();
        }

        return accepted;
    }

    /// <summary>
    /// These three commands differ only in the tab intent. Absolute navigation targets the shell
    /// content root rather than pushing onto the current stack.
    /// </summary>
    [RelayCommand]
    public async Task ShowToDoLessonsAsync() =>
        await _navigationService.GoToAsync(
            Navigation.Absolute().ShellContent<LessonsPageModel>().WithIntent(LessonTab.ToDo)
        );

    [RelayCommand]
    public async Task ShowBrowseLessonsAsync() =>
        await _navigationService.GoToAsync(
            Navigation.Absolute().ShellContent<LessonsPageModel>().WithIntent(LessonTab.Browse)
        );

    [RelayCommand]
    public async Task ShowCompletedLessonsAsync() =>
        await _navigationService.GoToAsync(
            Navigation.Absolute().ShellContent<LessonsPageModel>().WithIntent(LessonTab.Completed)
        );
}
