/*
 * Page that binds to its view model, asks it to reload data each time the page appears, and marks
 * the chosen entry of a selection list by tinting its frame. The selection handler keeps the
 * tinted entries so each change can reset them to white before tinting the new one.
 */
using lordanex.Models;
using lordanex.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewRepIntroPage : ContentPage
    {
        ViewRepIntroViewModel _viewModel;

        /// <summary>
        /// Entries whose frame is currently tinted, so the next selection change can restore them.
        /// </summary>
        List<RepListView> SelectedCardViewControls = new List<RepListView>();

        public ViewRepIntroPage()
        {
            InitializeComponent();

            // set view model
            _viewModel = new ViewRepIntroViewModel();

            //  set binding context
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, not only the first, so returning to the page reloads data.
            _viewModel.InitDataCommand.Execute(null);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void OnRep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting first means only the newest selection stays tinted, even when the
            // selection is cleared.
            ClearSelectedReturns();

            if (e.CurrentSelection.Count > 0)
            {
                // Only the first selected entry is tinted.
                var selectedRepView = e.CurrentSelection[0] as RepListView;
                selectedRepView.FrameColor = Color.WhiteSmoke;
                SelectedCardViewControls.Add(selectedRepView);
            }
        }
        private void ClearSelectedReturns()
        {
            foreach (var card in SelectedCardViewControls)
                card.FrameColor = Color.White;

            // Starts an empty list once every tinted frame is back to white.
            SelectedCardViewControls = new List<RepListView>();
        }
    }
}
