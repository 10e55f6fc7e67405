// Stand-in for the phone's network connection: it reaches the servers of this machine (the stub
// server) and no other host, so no run calls a host the app names; a request to any other host
// fails as a host lookup fails. "network off" takes the phone off the network (nothing resolves,
// Connectivity reports no access) and "network on" brings it back.
using System;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;

namespace Lordanex.Host
{
    internal sealed class PhoneNetwork : IWebProxy
    {
        /// <summary>
        /// A name that never resolves (RFC 6761): a request sent by way of it fails on the lookup.
        /// </summary>
        private static readonly Uri Nowhere = new Uri("http://no-network.invalid/");

        private static volatile bool isOn = true;

        public ICredentials Credentials { get; set; }

        /// <summary>
        /// Every HttpClient of the process that uses the default proxy goes through the phone's network.
        /// </summary>
        internal static void Install()
        {
            HttpClient.DefaultProxy = new PhoneNetwork();
        }

        internal static void Switch(bool on)
        {
            isOn = on;
            Connectivity.NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;
            Connectivity.ConnectionProfiles = on ? new[] { ConnectionProfile.WiFi } : new ConnectionProfile[0];
            Console.WriteLine("[network] " + (on ? "on" : "off"));
        }

        public Uri GetProxy(Uri destination)
        {
            return Nowhere;
        }

        public bool IsBypassed(Uri host)
        {
            return isOn && host.IsLoopback;
        }
    }
}
