// Stands in for the phone's description: an Android phone.
using Microsoft.Maui.Devices;

namespace StandIn.Essentials;

public sealed class StandInDeviceInfo : IDeviceInfo
{
    /// <summary>
    /// Fixed text; MAUI reads the real model and maker.
    /// </summary>
    public string Model => "stand-in";
    public string Manufacturer => "stand-in";
    public string Name => Environment.MachineName;
    public string VersionString => Version.ToString();
    public Version Version { get; set; } = new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}
