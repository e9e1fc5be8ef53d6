/*
 * Tracks navigation and app version checks, and fetches app info, which may be null.
 */
using IxtaTra.Client.Responses;
using AppInfo = IxtaTra.Client.Responses.AppInfo;

namespace EvneTro.Services
{
    public interface IAppInfoService
    {
        void OnNavigated(bool isMainPage);

        void OnAppVersionChecked(AppInfo appInfo);

        Task<AppInfoResponse?> GetInfoAsync();
    }
}
