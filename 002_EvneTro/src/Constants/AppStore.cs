/*
 * Holds store identifiers: a placeholder Apple app id, and a Play Store listing URL built from the
 * running app's package name.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.ApplicationModel;

namespace EvneTro.Constants;

[ExcludeFromCodeCoverage]
public static class AppStore
{
    public const string AppleAppId = "YOUR_APPLE_APP_ID";

    public static string GetAppStoreUrl()
    {
        return $"https://play.google.com/store/apps/details?id={AppInfo.PackageName}";
    }
}
