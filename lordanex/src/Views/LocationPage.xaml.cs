/*
 * Lets the user pick a location, then switches the app session to it. The page binds a
 * LocationViewModel and reloads its data each time the page appears. Choosing an item
 * re-initialises the session, marks the location active, locks the shell flyout and navigates to
 * the home route, with a busy indicator shown meanwhile.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using lordanex.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {
        LocationViewModel _viewModel;
        public IDependencyService dependencyService = DependencyService.Get<IDependencyService>();
        public LocationPage()
        {
            InitializeComponent();
            _viewModel = new LocationViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // Reloads the list on every appearance, not just the first.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection, such as one left after clearing, does nothing.
            if (e.CurrentSelection.Count > 0)
            {
                Location location = e.CurrentSelection.FirstOrDefault() as Location;
                if (location != null)
                {
                    App.ShowHideBusy(true, "Processing...");
                    try
                    {
                        int locationId = location.LocationId;
                        // The session is re-initialised before the location is set active, with a
                        // one-second pause after each step.
                        await App.SessionReInit(locationId);
                        await Task.Delay(1000);
                        App.SessionSetActiveLocation(locationId);
                        await Task.Delay(1000);
                        // Flyout is disabled and closed before navigating home.
                        Shell.SetFlyoutBehavior(Shell.Current, FlyoutBehavior.Disabled);
                        Shell.Current.FlyoutIsPresented = false;
                        App.ShowHideBusy(false);
                        await Shell.Current.GoToAsync("///home");
                    }
                    catch (Exception ex)
                    {
                        string x = ex.Message;
                        // On any failure the busy indicator is hidden and the user stays on this
                        // page.
                        App.ShowHideBusy(false);
                    }
                }
            }
        }
    }
}
