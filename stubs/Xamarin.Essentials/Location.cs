// Stand-in for Xamarin.Essentials.Location (the served net10 build throws on Linux): called members only.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// One position fix. Altitude stays null unless the fix carries one.
    /// </summary>
    public class Location
    {
        private const double EarthRadiusKilometers = 6371.0;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public double? Altitude { get; set; }

        /// <summary>
        /// Great-circle (haversine) distance between two fixes. For example, one degree of
        /// latitude apart gives about 111.19 km.
        /// </summary>
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            var lat1 = ToRadians(locationStart.Latitude);
            var lat2 = ToRadians(locationEnd.Latitude);
            var dLat = lat2 - lat1;
            var dLon = ToRadians(locationEnd.Longitude - locationStart.Longitude);

            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            var c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            // Kilometers is the only unit the app asks for.
            return EarthRadiusKilometers * c;
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }

    public enum DistanceUnits
    {
        Kilometers
    }
}
