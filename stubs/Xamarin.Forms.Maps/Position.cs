// Stand-in for Xamarin.Forms.Maps.Position (the Xamarin.Forms.Maps package; its map is drawn only by a platform renderer): called members only.
namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A point on the earth in degrees.
    /// </summary>
    public readonly struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }
}
