// Stands in for the installed app's package information: the Android stand-in's package name, the app assembly's name and version.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;

namespace StandIn.Essentials;

public sealed class StandInAppInfo : IAppInfo
{
    private static readonly AssemblyName s_app = typeof(StandInAppInfo).Assembly.GetName();

    public string PackageName => AndroidDevice.PackageName;
    public string Name { get; set; } = s_app.Name!;
    public Version Version { get; set; } = s_app.Version!;
    public string VersionString => Version.ToString(3);
    public string BuildString => Version.Revision.ToString();
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

    public void ShowSettingsUI()
    {
    }
}
