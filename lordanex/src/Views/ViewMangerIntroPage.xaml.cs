/*
 * A Xamarin.Forms page that binds a new ViewMangerIntroViewModel, reloads its data through
 * InitDataCommand each time the page appears, and highlights the selected RepListView. Selection
 * handling tracks highlighted items so the previous highlight is reset to White before the new one
 * is set to WhiteSmoke.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.ViewModels;
using lordanex.Models;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMangerIntroPage : ContentPage
    {
        ViewMangerIntroViewModel _viewModel;
        /// <summary>
        /// Holds at most one item, because every selection change empties it before adding the new
        /// selection.
        /// </summary>
        List<RepListView> SelectedCardViewControls = new List<RepListView>();
        public ViewMangerIntroPage()
        {
            InitializeComponent();
            _viewModel = new ViewMangerIntroViewModel(); base.BindingContext = _viewModel;
        }
        protected override void OnAppearing()
        {
            // Runs on every appearance, so data is reloaded when returning to the page, not only
            // on first display.
            _viewModel.InitDataCommand.Execute(null);

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void OnRep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // clear previous ones
            ClearSelectedReturns();

            var currentSelection = e.CurrentSelection.FirstOrDefault();
            if (currentSelection != null)
            {
                var SelectedCardView = currentSelection as RepListView;
                SelectedCardView.FrameColor = Color.WhiteSmoke;
                SelectedCardViewControls.Add(SelectedCardView);
            }
        }
        // clear earlier selected card returns
        void ClearSelectedReturns()
        {
            foreach (var SelectedCard in SelectedCardViewControls)
            {
                SelectedCard.FrameColor = Color.White;
            }
            SelectedCardViewControls = new List<RepListView>();
        }
    }
}
