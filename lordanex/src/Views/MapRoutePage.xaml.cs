using System.Collections.Generic;
using System.Linq;
using lordanex.Models;
using lordanex.ViewModels;
using Newtonsoft.Json;
using static lordanex.Helpers.DataHelper.DistanceCalculation;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapRoutePage : ContentPage
    {
        private readonly MapRouteViewModel _viewModel;

        public MapRoutePage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new MapRouteViewModel();
        }

        protected override void OnAppearing()
        {
            // The view model's appearing step runs before the route is drawn.
            _viewModel.OnAppearing.Execute(null);

            // The drive in App.TempData is drawn as its route with an End pin, and the map moved
            // over it.
            RouteMap.MapElements.Clear();
            RouteMap.Pins.Clear();
            // RouteData holds a JSON list of GeoHistory points. No drive or no data gives an empty
            // route, and the map stays where it was.
            var routeData = (App.TempData as DriveHistory)?.RouteData;
            var route = routeData == null ? new List<GeoHistory>() : JsonConvert.DeserializeObject<List<GeoHistory>>(routeData);
            if (route.Count > 0)
            {
                var line = new Polyline { StrokeWidth = 3, StrokeColor = Color.FromHex("#1BA1E2") };
                foreach (var point in route)
                {
                    line.Geopath.Add(new Position(point.Latitude, point.Longitude));
                }
                RouteMap.MapElements.Add(line);
                RouteMap.Pins.Add(new Pin { Label = "End", Address = string.Empty, Type = PinType.Place, Position = new Position(route.Last().Latitude, route.Last().Longitude) });

                double minLat = route.Min(p => p.Latitude), maxLat = route.Max(p => p.Latitude);
                double minLon = route.Min(p => p.Longitude), maxLon = route.Max(p => p.Longitude);
                // The radius is the whole diagonal of the box, not half of it, so the view spans
                // about twice the route. A route of one point gives radius 0.
                var distance = GeoCodeCalc.CalcDistance(minLat, minLon, maxLat, maxLon, GeoCodeCalcMeasurement.Kilometers);
                RouteMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position((minLat + maxLat) / 2, (minLon + maxLon) / 2), Distance.FromKilometers(distance)));
            }

            base.OnAppearing();
        }
    }
}
