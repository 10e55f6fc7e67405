/*
 * Shows a finished drive on a map. Each time the page appears, it clears the previous circles and
 * lines, then draws a circle around the session's active location, an "End" pin and a line through
 * the points in App.CurrentDriveList. Finally it zooms the map to fit those points. The view model
 * is created once and bound to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriveCompletePage : ContentPage
    {
        DriveCompleteViewModel _viewModel;

        public DriveCompletePage()
        {
            InitializeComponent();

            Title = "DRIVE COMPLETE";

            _viewModel = new DriveCompleteViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // Clear removes only MapElements, meaning circles and polylines; pins sit in the
            // separate Pins collection.
            DriveMap.MapElements.Clear();

            Location currentLocation = App.SessionGetActiveLocation();
            var allLatvalues = new List<double>();
            var allLonvalues = new List<double>();
            var list = App.CurrentDriveList;
            var start = list.FirstOrDefault();
            var end = list.LastOrDefault();

            // A drive of five points or fewer draws nothing and leaves the coordinate lists empty,
            // so the map region below is left as it was.
            if (list.Count > 5)
            {
                var circle = new Circle
                {
                    Center = new Position(currentLocation.Lat, currentLocation.Lon),
                    Radius = new Distance(currentLocation.GeoRange),
                    StrokeColor = Color.FromHex("#8800a7e1"),
                    StrokeWidth = 1,
                    FillColor = Color.FromHex("#4D00a7e1")
                };

                DriveMap.MapElements.Add(circle);


                if (end != null)
                {
                    var pin = new Pin()
                    {
                        Label = "End",
                        Address = string.Empty,
                        Type = PinType.SavedPin,
                        Position = new Position(end.Latitude, end.Longitude),
                    };

                    DriveMap.Pins.Add(pin);
                }

                var line = new Polyline()
                {
                    StrokeWidth = 3,
                    StrokeColor = Color.FromHex("#1BA1E2")
                };

                // The coordinate lists are filled only here, in the same pass that builds the
                // polyline.
                foreach (var point in list)
                {
                    allLatvalues.Add(point.Latitude);
                    allLonvalues.Add(point.Longitude);
                    line.Geopath.Add(new Position(point.Latitude, point.Longitude));
                }

                DriveMap.MapElements.Add(line);
            }

            // Adjust the map to view the entire trip
            if (allLatvalues.Count > 0)
            {
                var minLat = allLatvalues.Min();
                var maxLat = allLatvalues.Max();
                var minLon = allLonvalues.Min();
                var maxLon = allLonvalues.Max();

                // The centre is the midpoint of the bounding box; for example, latitudes from
                // 56.90 to 56.96 give 56.93.
                var avgLat = (minLat + maxLat) / 2;
                var avgLon = (minLon + maxLon) / 2;

                // Using the full corner-to-corner distance as the radius makes the span about
                // twice the box's half-diagonal, leaving a margin around the whole trip.
                var dist = lordanex.Helpers.DataHelper.DistanceCalculation.GeoCodeCalc.CalcDistance(minLat, minLon, maxLat, maxLon, lordanex.Helpers.DataHelper.DistanceCalculation.GeoCodeCalcMeasurement.Kilometers);
                DriveMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(avgLat, avgLon), Distance.FromKilometers(dist)));
            }

            base.OnAppearing();
        }
    }
}
