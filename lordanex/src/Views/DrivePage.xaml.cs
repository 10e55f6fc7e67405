/*
 * Shows the drive history page: a calendar of saved drives, plus a map that draws the route of the
 * selected drive. Tapping a calendar item draws the map once App.SelectedDrive is available and
 * then sends a "LoadMapFromId" message with the tapped item's id. A "LoadMap" message received
 * while the page is visible redraws the map. The page subscribes to these messages in OnAppearing
 * and unsubscribes in OnDisappearing, and forwards both events to DriveViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static lordanex.Helpers.DataHelper.DistanceCalculation;
using lordanex.Models;
using lordanex.ViewModels;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrivePage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor; it serves as the binding context and runs the
        /// appearing, disappearing and start-drive commands.
        /// </summary>
        private readonly DriveViewModel _viewModel;

        public DrivePage()
        {
            InitializeComponent();
            // The item templates are built in code and assigned before the binding context is set.
            collectionView.ItemTemplate = CreateDriveTemplate();
            calendar.MonthViewSettings = new MonthViewSettings { InlineItemTemplate = CreateSubjectItemTemplate() };
            Title = "DRIVE";

            _viewModel = new DriveViewModel();
            BindingContext = _viewModel;

            calendar.InlineItemTapped += Calendar_InlineItemTapped;
        }

        /// <summary>
        /// Map laden und anzeigen
        /// </summary>
        private void LoadMap()
        {
            // Map elements and pins are cleared, so each load shows only the selected drive.
            DriveHistoryMap.MapElements.Clear();
            DriveHistoryMap.Pins.Clear();

            // The start circle is centered on the session's active location, not on the first
            // recorded route point.
            Location curLocation = App.SessionGetActiveLocation(false);
            // These lists are filled only when a route is drawn; they are used only to fit the map
            // region.
            List<double> lat = new List<double>();
            List<double> lon = new List<double>();

            // deserialize RouteData from selected drive
            var geoData = JsonConvert.DeserializeObject<List<GeoHistory>>(App.SelectedDrive.RouteData);
            GeoHistory lastgeoData = geoData.LastOrDefault();


            // With five or fewer points nothing is drawn and the lists stay empty, so the early
            // return below leaves the already cleared map at its current region.
            if (geoData.Count > 5)
            {
                // mark start
                Circle startCircle = new Circle
                {
                    Center = new Position(curLocation.Lat, curLocation.Lon),
                    Radius = new Distance(curLocation.GeoRange),
                    StrokeColor = Color.FromHex("#8800a7e1"),
                    StrokeWidth = 1,
                    FillColor = Color.FromHex("#4D00a7e1")
                };
                DriveHistoryMap.MapElements.Add(startCircle);

                // set distination pin at the end of route
                if (lastgeoData != null)
                {
                    Pin pinEnd = new Pin
                    {
                        Label = "End",
                        Address = string.Empty,
                        Type = PinType.Place,
                        Position = new Position(lastgeoData.Latitude, lastgeoData.Longitude)
                    };
                    DriveHistoryMap.Pins.Add(pinEnd);
                }

                // draw route
                Polyline line = new Polyline();
                line.StrokeWidth = 3;
                line.StrokeColor = Color.FromHex("#1BA1E2");

                foreach (GeoHistory item in geoData)
                {
                    lat.Add(item.Latitude);
                    lon.Add(item.Longitude);
                    // Points are joined in the order they are stored in RouteData.
                    line.Geopath.Add(new Position(item.Latitude, item.Longitude));
                }

                DriveHistoryMap.MapElements.Add(line);
            }

            if (lat.Count == 0)
                return;

            // Example: latitudes 48.0 to 48.2 and longitudes 11.0 to 11.4 give a center of 48.1,
            // 11.2.
            double minLat = lat.Min();
            double maxLat = lat.Max();
            double minLon = lon.Min();
            double maxLon = lon.Max();

            // calc map center
            double centerLat = (minLat + maxLat) / 2;
            double centerLon = (minLon + maxLon) / 2;

            // calc map distance
            double distance = GeoCodeCalc.CalcDistance(minLat, minLon, maxLat, maxLon, GeoCodeCalcMeasurement.Kilometers);
            // move map to center
            DriveHistoryMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(centerLat, centerLon), Distance.FromKilometers(distance)));
        }

        /// <summary>
        /// Ereignis ausgelöst wenn ein Tag im Kalender angeklickt wird -> zeigt die Karte des gespeicherten Fahrzeitraums an
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Calendar_InlineItemTapped(object sender, InlineItemTappedEventArgs e)
        {
            CalendarInlineEvent selectedEvent = e.InlineEvent;

            // If a drive is already held, the map is drawn straight away from that drive. This
            // happens before the reload message below is sent.
            if (App.SelectedDrive != null)
            {
                LoadMap();
            }
            else
            {
                // force wait for max 10 seconds or until the App.SelectedDrive is loaded
                bool bRun = true;
                int nCount = 0;

                // The callback runs once per second for as long as it returns true. It stops once
                // the drive is drawn or after the tenth tick, so it waits about ten seconds at
                // most.
                Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                {
                    nCount++;

                    if (App.SelectedDrive != null)
                    {
                        bRun = false;
                        LoadMap();
                    }

                    if (nCount >= 10)
                        bRun = false;

                    return bRun;
                });
            }

            // readload the selected drive
            MessagingCenter.Send(new DriveMessage { StartOrStop = "LoadMapFromId", Id = selectedEvent.ClassId.ToString() }, "DriveMessage");
        }

        /// <summary>
        /// Page Appearing
        /// </summary>
        protected override void OnAppearing()
        {
            // Added on each appearing, as the page removes it when it disappears.
            MessagingCenter.Subscribe<DriveMessage>(this, "DriveMessage", (message) =>
            {
                // Only "LoadMap" messages redraw the map; any other StartOrStop value is ignored
                // here.
                if (message.StartOrStop == "LoadMap")
                {
                    LoadMap();
                }
            });
            _viewModel.OnAppearing.Execute(null);

            // start immediately?
            if (App.AutoStartDrive)
            {
                // The flag is cleared before the command runs, so the automatic start happens only
                // on this appearance.
                App.AutoStartDrive = false;
                _viewModel.StartDriveCommand.Execute(null);
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Page verlassen - alles zurück setzen
        /// </summary>
        protected override void OnDisappearing()
        {
            _viewModel.OnDisappearing.Execute(null);
            // The page stops reacting to "LoadMap" messages while it is hidden.
            MessagingCenter.Unsubscribe<DriveMessage>(this, "DriveMessage");
            base.OnDisappearing();
        }
    }
}
