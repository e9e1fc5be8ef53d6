using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EvneTro.Constants;
using Microsoft.Maui.ApplicationModel;

namespace EvneTro.ViewModels;

/// <summary>
/// Offers no way to close: the app below its minimum version can only be upgraded.
/// </summary>
public sealed partial class ForceUpgradePopupViewModel : ObservableObject
{
    private readonly ILauncher _launcher;

    public ForceUpgradePopupViewModel(ILauncher launcher)
    {
        _launcher = launcher;
    }

    [RelayCommand]
    private async Task UpgradeAsync()
    {
        await _launcher.OpenAsync(AppStore.GetAppStoreUrl());
    }
}
