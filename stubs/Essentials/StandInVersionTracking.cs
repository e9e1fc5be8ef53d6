// Stands in for MAUI's version tracking: the versions and builds launched so far, kept in the preferences.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace StandIn.Essentials;

public sealed class StandInVersionTracking : IVersionTracking
{
    private const string SharedName = "versionTracking";

    public StandInVersionTracking(IPreferences preferences, IAppInfo appInfo)
    {
        CurrentVersion = appInfo.VersionString;
        CurrentBuild = appInfo.BuildString;
        var versions = preferences.Get("VersionHistory", "", SharedName).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
        var builds = preferences.Get("BuildHistory", "", SharedName).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
        IsFirstLaunchEver = versions.Count == 0;
        IsFirstLaunchForCurrentVersion = !versions.Contains(CurrentVersion);
        IsFirstLaunchForCurrentBuild = !builds.Contains(CurrentBuild);
        PreviousVersion = versions.LastOrDefault(v => v != CurrentVersion);
        PreviousBuild = builds.LastOrDefault(b => b != CurrentBuild);
        versions.Remove(CurrentVersion);
        versions.Add(CurrentVersion);
        builds.Remove(CurrentBuild);
        builds.Add(CurrentBuild);
        preferences.Set("VersionHistory", string.Join('|', versions), SharedName);
        preferences.Set("BuildHistory", string.Join('|', builds), SharedName);
        VersionHistory = versions;
        BuildHistory = builds;
    }

    public bool IsFirstLaunchEver { get; }
    public bool IsFirstLaunchForCurrentVersion { get; }
    public bool IsFirstLaunchForCurrentBuild { get; }
    public string CurrentVersion { get; }
    public string CurrentBuild { get; }
    public string? PreviousVersion { get; }
    public string? PreviousBuild { get; }
    public string? FirstInstalledVersion => VersionHistory[0];
    public string? FirstInstalledBuild => BuildHistory[0];
    public IReadOnlyList<string> VersionHistory { get; }
    public IReadOnlyList<string> BuildHistory { get; }

    /// <summary>
    /// The constructor has already recorded this launch, so this stub's Track does nothing.
    /// </summary>
    public void Track()
    {
    }

    public bool IsFirstLaunchForVersion(string version) => version == CurrentVersion && IsFirstLaunchForCurrentVersion;

    public bool IsFirstLaunchForBuild(string build) => build == CurrentBuild && IsFirstLaunchForCurrentBuild;
}
