using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.States;
using EvneTro.ViewModels.Notifications;
using Nalu;

namespace EvneTro.PageModels;

public sealed partial class NotificationsPageModel : ObservableObject, IAppearingAware
{
    private readonly INavigationService _navigationService;

    public NotificationsPageModel(INavigationService navigationService, INotificationState notificationState)
    {
        _navigationService = navigationService;
        NotificationState = notificationState;
    }

    public INotificationState NotificationState { get; }

    public async ValueTask OnAppearingAsync()
    {
        await Task.WhenAll(NotificationState.UnreadNotifications.ReloadAsync(), NotificationState.NotificationHistory.ReloadAsync());
    }

    /// <summary>
    /// Works on a copy, since marking moves items out of the unread list.
    /// </summary>
    [RelayCommand]
    private async Task MarkAllAsReadAsync()
    {
        foreach (var notification in NotificationState.UnreadNotifications.ToList())
        {
            await NotificationState.MarkNotificationAsync(notification, true);
        }
    }

    /// <summary>
    /// A tapped notification counts as read, then opens what it is about.
    /// </summary>
    [RelayCommand]
    private async Task GoToNotificationAsync(NotificationViewModel notification)
    {
        if (notification.Unread)
        {
            await NotificationState.MarkNotificationAsync(notification, true);
        }

        await notification.OpenNotificationAsync(_navigationService);
    }
}
