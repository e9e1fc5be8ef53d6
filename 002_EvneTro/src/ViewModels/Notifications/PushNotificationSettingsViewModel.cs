/*
 * Holds two bindable on/off push settings, lesson assignment and journal updates.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace EvneTro.ViewModels.Notifications;

public partial class PushNotificationSettingsViewModel : ObservableObject
{
    [ObservableProperty] private bool _lessonAssignment;

    [ObservableProperty] private bool _journalUpdates;
}
