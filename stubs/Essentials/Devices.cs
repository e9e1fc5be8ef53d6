// Stands in for MAUI Essentials' DeviceInfo static, which reports an unknown platform on plain net10.0; compiled into the app, it takes precedence (CS0436).
using StandIn.Essentials;

namespace Microsoft.Maui.Devices;

public static class DeviceInfo
{
    public static IDeviceInfo Current => DeviceStandIns.Current.DeviceInfo;

    public static DevicePlatform Platform => Current.Platform;
}
