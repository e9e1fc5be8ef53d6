/*
 * Backs a popup announcing a newer app version: Cancel closes the popup through its reference,
 * while Upgrade hands the app store URL to the launcher.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Constants;
using EvneTro.Popups;
using Microsoft.Maui.ApplicationModel;

namespace EvneTro.ViewModels;

public sealed partial class NewAppVersionPopupViewModel : ObservableObject
{
    private readonly IPopupRef _popupRef;
    private readonly ILauncher _launcher;

    public NewAppVersionPopupViewModel(IPopupRef popupRef, ILauncher launcher)
    {
        _popupRef = popupRef;
        _launcher = launcher;
    }

    [RelayCommand]
    private void Cancel()
    {
        _popupRef.Close(null);
    }

    [RelayCommand]
    private async Task UpgradeAsync()
    {
        // The popup is not closed here, so it stays open after the launch.
        await _launcher.OpenAsync(AppStore.GetAppStoreUrl());
    }
}
