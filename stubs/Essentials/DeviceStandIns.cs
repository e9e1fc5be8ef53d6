// Stands in for the phone behind MAUI Essentials: one device whose settings and files live under a data folder.
using Microsoft.Maui.Dispatching;

namespace StandIn.Essentials;

public static class DeviceStandIns
{
    private static StandInDevice? s_current;

    public static StandInDevice Current => s_current ?? Install();

    /// <summary>
    /// Starts the device as at an app launch; the folder defaults to EVNETRO_DATA, else evnetro under the temp folder.
    /// </summary>
    public static StandInDevice Install(string? dataFolder = null)
    {
        dataFolder ??= Environment.GetEnvironmentVariable("EVNETRO_DATA") ?? Path.Combine(Path.GetTempPath(), "evnetro");
        var device = new StandInDevice(dataFolder);
        // As on Android, the app's files folder is also its local application data folder.
        AndroidDevice.FilesDir = device.FileSystem.AppDataDirectory;
        AndroidDevice.SharedStorageDir = Path.Combine(device.DataFolder, "shared");
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", device.FileSystem.AppDataDirectory);
        DispatcherProvider.SetCurrent(device.Dispatcher);
        s_current = device;
        return device;
    }
}

public sealed class StandInDevice
{
    internal StandInDevice(string dataFolder)
    {
        DataFolder = Directory.CreateDirectory(dataFolder).FullName;
        Preferences = new FilePreferences(Path.Combine(DataFolder, "preferences.json"));
        SecureStorage = new FileSecureStorage(Path.Combine(DataFolder, "secure-storage.json"));
        FileSystem = new StandInFileSystem(DataFolder);
        AppInfo = new StandInAppInfo();
        VersionTracking = new StandInVersionTracking(Preferences, AppInfo);
    }

    public string DataFolder { get; }
    public FilePreferences Preferences { get; }
    public FileSecureStorage SecureStorage { get; }
    public StandInFileSystem FileSystem { get; }
    public StandInAppInfo AppInfo { get; }
    public StandInDeviceInfo DeviceInfo { get; } = new();
    public StandInVersionTracking VersionTracking { get; }
    public StandInConnectivity Connectivity { get; } = new();
    public RecordingLauncher Launcher { get; } = new();
    public LooperDispatcher Dispatcher { get; } = new();
}
