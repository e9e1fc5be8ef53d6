/*
 * Minimum supported and latest version strings for one platform.
 */
namespace IxtaTra.Client.Responses;

public readonly record struct AppInfo(
  string MinimumSupportedVersion,
  string LatestVersion
)
{
  /// <summary>
  /// Shared value with both versions set to "0.0.0".
  /// </summary>
  public static AppInfo Empty { get; } = new AppInfo(
    MinimumSupportedVersion: "0.0.0",
    LatestVersion: "0.0.0"
  );
}
