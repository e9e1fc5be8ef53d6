using IxtaTra.Client.Clients;
using IxtaTra.Client.Responses;
using EvneTro.PageModels.Popups;
using EvneTro.Popups;
using EvneTro.ViewModels;
using AppInfo = IxtaTra.Client.Responses.AppInfo;

namespace EvneTro.Services;

/// <summary>
/// Below the minimum version the upgrade popup cannot be closed. Below the latest version the
/// optional popup waits for the next root page and is offered once per run.
/// </summary>
public sealed class AppInfoService(IAppInfoClient appInfoClient, IAppInfo appInfo, IPopupManager popupManager, IHub sentryHub) : IAppInfoService
{
    private bool _isForceUpgradeShown;
    private bool _isNewVersionAvailable;
    private bool _isNewVersionPopupShown;

    public async Task<AppInfoResponse?> GetInfoAsync()
    {
        try
        {
            return await appInfoClient.GetAppInfoAsync();
        }
        catch (Exception ex)
        {
            sentryHub.CaptureException(ex);
            return null;
        }
    }

    public void OnAppVersionChecked(AppInfo info)
    {
        // Checked first; the return skips the latest-version check, so the optional popup never
        // appears for an unsupported version.
        if (IsOlderThan(info.MinimumSupportedVersion))
        {
            if (!_isForceUpgradeShown)
            {
                // Set before dispatching, so repeated checks made before the popup appears do not
                // queue a second one.
                _isForceUpgradeShown = true;
                // Opening a popup touches the UI, which has to happen on the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                    popupManager.OpenAsync<ForceUpgradePopupViewModel>(new PopupOptions(CloseOnScrimTap: false)));
            }

            return;
        }

        // Recomputed on every check, so a later check that finds the app up to date clears it.
        _isNewVersionAvailable = IsOlderThan(info.LatestVersion);
    }

    public void OnNavigated(bool isMainPage)
    {
        if (isMainPage && _isNewVersionAvailable && !_isNewVersionPopupShown)
        {
            _isNewVersionPopupShown = true;
            // Not awaited; only showing the popup matters here.
            popupManager.OpenAsync<NewAppVersionPopupViewModel>();
        }
    }

    private bool IsOlderThan(string version)
    {
        // An unparseable version counts as not older, so bad data shows no popup. Example: app
        // 1.2.0 against "1.3" is older. Against "1.2" it is not, because the missing build number
        // compares as -1.
        return Version.TryParse(version, out var parsed) && appInfo.Version < parsed;
    }
}
