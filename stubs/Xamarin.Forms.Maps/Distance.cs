// Stand-in for Xamarin.Forms.Maps.Distance (the Xamarin.Forms.Maps package; its map is drawn only by a platform renderer): called members only.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A length on the map, kept in meters.
    /// </summary>
    public readonly struct Distance
    {
        private const double MetersPerKilometer = 1000.0;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / MetersPerKilometer;

        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * MetersPerKilometer);
        }
    }
}
