/*
 * Home tab page model. It exposes the shared authentication, notification and assigned-lesson
 * state to its view. Of its two commands, one pushes the notifications page and the other hands
 * the tapped lesson to the assigned-lessons model to open.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Services;
using EvneTro.States;
using EvneTro.ViewModels;
using Nalu;

namespace EvneTro.PageModels;

/// <summary>
/// The home tab: the user, the lessons to continue and the way to the notifications.
/// </summary>
public sealed partial class HomePageModel : ObservableObject, IAppearingAware
{
    private readonly INavigationService _navigationService;

    public HomePageModel(INavigationService navigationService, IAuthenticationState authenticationState,
        INotificationState notificationState, IAssignedLessonsViewModel assignedLessons)
    {
        _navigationService = navigationService;
        AuthenticationState = authenticationState;
        NotificationState = notificationState;
        AssignedLessons = assignedLessons;
    }

    public IAuthenticationState AuthenticationState { get; }

    public INotificationState NotificationState { get; }

    public IAssignedLessonsViewModel AssignedLessons { get; }

    [RelayCommand]
    private Task<bool> OpenNotificationsAsync() =>
        _navigationService.GoToAsync(Navigation.Relative().Push<NotificationsPageModel>());

    [RelayCommand]
    private Task OpenLessonAsync(LessonViewModel lesson) => AssignedLessons.OpenLessonAsync(lesson);

    public ValueTask OnAppearingAsync()
    {
        // Started without awaiting, so the page appears at once and does not wait for the lessons
        // to load.
        AssignedLessons.InitializeAsync();
        return ValueTask.CompletedTask;
    }
}
