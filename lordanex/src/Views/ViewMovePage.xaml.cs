/*
 * Hosts a Xamarin.Forms page whose view model is its binding context and receives the page's
 * appear and disappear events as commands. Choosing a rep item tints its frame WhiteSmoke and
 * turns the previously tinted item back to White.
 */
using lordanex.Models;
using lordanex.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMovePage : ContentPage
    {
        ViewMoveViewModel _viewModel;

        /// <summary>
        /// Tracks the items currently tinted so the next selection can reset them; after a
        /// selection change it holds at most one item.
        /// </summary>
        List<RepListView> SelectedCardViewControls = new List<RepListView>();

        public ViewMovePage()
        {
            InitializeComponent();
            _viewModel = new ViewModels.ViewMoveViewModel();
            BindingContext = _viewModel;
        }

        protected override void OnAppearing()
        {
            _viewModel.OnAppearing.Execute(null);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _viewModel.OnDisappearing.Execute(null);

            base.OnDisappearing();
        }
        void OnRep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting first keeps only the newest selection tinted; an empty selection just
            // clears the highlight.
            ClearSelectedReturns();

            if (e.CurrentSelection.Count > 0)
            {
                RepListView scv = e.CurrentSelection[0] as RepListView;

                scv.FrameColor = Color.WhiteSmoke;

                SelectedCardViewControls.Add(scv);
            }
        }

        private void ClearSelectedReturns()
        {
            foreach (RepListView item in SelectedCardViewControls)
            {
                item.FrameColor = Color.White;
            }

            SelectedCardViewControls = new List<RepListView>();
        }
    }
}
