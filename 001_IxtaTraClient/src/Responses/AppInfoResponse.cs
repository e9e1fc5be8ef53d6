/*
 * Groups version info for iOS and Android, one AppInfo each.
 */
namespace IxtaTra.Client.Responses;

public readonly record struct AppInfoResponse(
  AppInfo Ios,
  AppInfo Android
);
