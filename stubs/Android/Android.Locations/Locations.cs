// Stand-in for Android.Locations (Mono.Android): the location service, fed by the fixes the console's
// "gps" command reports.
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public sealed class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        private readonly object gate = new object();
        private readonly List<ILocationListener> listeners = new List<ILocationListener>();

        /// <summary>
        /// The stand-in phone has one provider, GPS, and it is always on.
        /// </summary>
        public string GetBestProvider(Criteria criteria, bool enabledOnly)
        {
            return GpsProvider;
        }

        public bool IsProviderEnabled(string provider)
        {
            return provider == GpsProvider;
        }

        /// <summary>
        /// Fixes are delivered on the main thread, as for a listener registered there. Each fix the
        /// console reports is delivered; minTime and minDistance are the app's wishes, not filters.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            lock (gate)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            lock (gate)
            {
                listeners.Remove(listener);
            }
        }

        internal void ReportLocation(Location location)
        {
            ILocationListener[] current;
            lock (gate)
            {
                current = listeners.ToArray();
            }
            foreach (var listener in current)
            {
                MainThread.Current.Post(() => listener.OnLocationChanged(location));
            }
        }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);

        void OnProviderDisabled(string provider);

        void OnProviderEnabled(string provider);

        void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        internal string Provider { get; private set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Metres per second.
        /// </summary>
        public float Speed { get; set; }
    }

    public class Criteria : Java.Lang.Object
    {
        public Accuracy Accuracy { get; set; }
    }

    public enum Accuracy
    {
        Fine = 1,
        Coarse = 2
    }

    public enum Availability
    {
        OutOfService = 0,
        TemporarilyUnavailable = 1,
        Available = 2
    }
}
