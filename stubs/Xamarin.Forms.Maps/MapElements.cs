// Stand-in for Xamarin.Forms.Maps.MapElement, Circle and Polyline (the Xamarin.Forms.Maps package; its map is drawn only by a platform renderer): called members only.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A shape drawn on the map with an outline.
    /// </summary>
    public abstract class MapElement
    {
        public Color StrokeColor { get; set; }

        public float StrokeWidth { get; set; }
    }

    /// <summary>
    /// A filled circle of Radius around Center.
    /// </summary>
    public class Circle : MapElement
    {
        public Position Center { get; set; }

        public Distance Radius { get; set; }

        public Color FillColor { get; set; }
    }

    /// <summary>
    /// A line through the positions of Geopath, in order.
    /// </summary>
    public class Polyline : MapElement
    {
        public IList<Position> Geopath { get; } = new List<Position>();
    }
}
