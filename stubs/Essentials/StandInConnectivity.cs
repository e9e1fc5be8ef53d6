// Stands in for the phone's network state: switched on and off by the host or a test.
using Microsoft.Maui.Networking;

namespace StandIn.Essentials;

public sealed class StandInConnectivity : IConnectivity
{
    private NetworkAccess _networkAccess = NetworkAccess.Internet;

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

    public NetworkAccess NetworkAccess
    {
        get => _networkAccess;
        set
        {
            if (_networkAccess == value)
            {
                return;
            }

            _networkAccess = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        _networkAccess == NetworkAccess.None ? [] : [ConnectionProfile.WiFi];
}
