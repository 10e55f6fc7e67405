// Stand-in for Xamarin.Essentials.Geolocation (the served net10 build throws on Linux): called members only.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Answers with the last fix the phone received (the host's "gps" command stores it through
    /// SetLastKnownLocation), or null before any fix.
    /// </summary>
    public static class Geolocation
    {
        private static Location lastKnownLocation;

        /// <summary>
        /// Records a new fix, as the phone's location provider does when GPS reports one.
        /// </summary>
        public static void SetLastKnownLocation(Location location)
        {
            Volatile.Write(ref lastKnownLocation, location);
        }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(Volatile.Read(ref lastKnownLocation));
        }

        /// <summary>
        /// The stored fix is the freshest the phone has, so it is answered at once.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(Volatile.Read(ref lastKnownLocation));
        }
    }

    /// <summary>
    /// The stored fix is answered at once, so neither the accuracy nor the timeout asked for has
    /// anything to act on.
    /// </summary>
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public enum GeolocationAccuracy
    {
        Medium
    }
}
