// Stand-in for Xamarin.Forms.Maps.Map (the Xamarin.Forms.Maps package; its map is drawn only by a platform renderer): called members only.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// Holds the pins and shapes drawn on the map. MoveToRegion moves the view to the span at
    /// once, so VisibleRegion is the span last moved to (null before the first move).
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public IList<MapElement> MapElements { get; } = new ObservableCollection<MapElement>();

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}
