/*
 * Code-behind for a page that binds to a new ViewMoreViewModel when built and reads screen
 * metrics; its lifecycle overrides only call the base class.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.ViewModels;
using lordanex.Models;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMorePage : ContentPage
    {

        ViewMoreViewModel _viewModel;

        public ViewMorePage()
        {
            InitializeComponent();

            _viewModel = new ViewMoreViewModel();
            // The explicit cast throws InvalidCastException if App.TempData holds any other type;
            // null passes through.
            var model = ((RepListView)App.TempData);

            BindingContext = _viewModel;
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
            var width = mainDisplayInfo.Width;
            var height = mainDisplayInfo.Height;
            var density = mainDisplayInfo.Density;
            // Pixel diagonal over density gives device-independent units, e.g. 1080x1920 at
            // density 3 is about 2202.9/3 ≈ 734.3.
            var diagonal = Math.Sqrt((width * width) + (height * height))
                / (density);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }

        
    }
}
