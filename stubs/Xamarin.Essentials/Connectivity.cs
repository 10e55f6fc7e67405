// Stand-in for Xamarin.Essentials.Connectivity (the served net10 build throws on Linux): called members only.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone is on Wi-Fi with internet access. Both values may be set by the host or a test
    /// to play a phone that has lost its connection.
    /// </summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles { get; set; } = new[] { ConnectionProfile.WiFi };
    }

    public enum NetworkAccess
    {
        None,
        Internet
    }

    public enum ConnectionProfile
    {
        Cellular,
        WiFi
    }
}
