// Stand-in for Xamarin.Forms.Maps.MapSpan (the Xamarin.Forms.Maps package; its map is drawn only by a platform renderer): called members only.
using System;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// The region a map shows: a center and how many degrees of latitude and longitude it spans.
    /// </summary>
    public class MapSpan
    {
        // One degree of latitude is about 111.32 km (the earth's 40,075 km circumference / 360).
        private const double KilometersPerDegreeOfLatitude = 111.32;

        private MapSpan(Position center, Distance radius, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            Radius = radius;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }

        public Distance Radius { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// The square around center reaching radius each way. For example, a 1 km radius spans
        /// about 0.018 degrees of latitude; at latitude 60 a degree of longitude is half as long,
        /// so it spans about 0.036 degrees of longitude.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = Math.Min(2 * radius.Kilometers / KilometersPerDegreeOfLatitude, 180.0);
            var cosLatitude = Math.Cos(center.Latitude * Math.PI / 180.0);
            var longitudeDegrees = cosLatitude <= 0 ? 360.0 : Math.Min(latitudeDegrees / cosLatitude, 360.0);
            return new MapSpan(center, radius, latitudeDegrees, longitudeDegrees);
        }
    }
}
