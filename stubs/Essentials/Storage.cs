// Stands in for MAUI Essentials' Microsoft.Maui.Storage statics, which throw on plain net10.0; compiled into the app, they take precedence (CS0436).
using StandIn.Essentials;

namespace Microsoft.Maui.Storage;

public static class Preferences
{
    public static IPreferences Default => DeviceStandIns.Current.Preferences;

    public static bool ContainsKey(string key) => Default.ContainsKey(key);

    public static bool Get(string key, bool defaultValue) => Default.Get(key, defaultValue);

    public static void Set(string key, bool value) => Default.Set(key, value);
}

public static class SecureStorage
{
    public static ISecureStorage Default => DeviceStandIns.Current.SecureStorage;
}

public static class FileSystem
{
    public static string AppDataDirectory => DeviceStandIns.Current.FileSystem.AppDataDirectory;
}
