// Stands in for MAUI Essentials' Connectivity static, which throws on plain net10.0; compiled into the app, it takes precedence (CS0436).
using StandIn.Essentials;

namespace Microsoft.Maui.Networking;

public static class Connectivity
{
    public static IConnectivity Current => DeviceStandIns.Current.Connectivity;
}
