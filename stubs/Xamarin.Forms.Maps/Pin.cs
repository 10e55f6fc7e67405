// Stand-in for Xamarin.Forms.Maps.Pin and PinType (the Xamarin.Forms.Maps package; its map is drawn only by a platform renderer): called members only.
namespace Xamarin.Forms.Maps
{
    public class Pin
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public PinType Type { get; set; }

        public Position Position { get; set; }
    }

    public enum PinType
    {
        Place,
        SavedPin
    }
}
