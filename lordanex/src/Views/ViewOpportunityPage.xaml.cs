/*
 * Hosts the opportunity view model and keeps at most one return button styled as selected. A click
 * restyles any earlier selection as not selected and then marks the clicked button. A
 * "ResetButtons" UserInterfaceTaskMessage clears the selection the same way, and it is listened
 * for only while the page is showing.
 */
using lordanex.Controls;
using lordanex.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewOpportunityPage : ContentPage
    {
        ViewOpportunityViewModel _viewModel;

        /// <summary>
        /// Buttons currently styled as selected; OnReturn_Clicked keeps this to a single entry.
        /// </summary>
        List<Button> SelectedButtons = new List<Button>();

        public ViewOpportunityPage()
        {
            InitializeComponent();

            _viewModel = new ViewOpportunityViewModel();

            BindingContext = _viewModel;

            Title = "OPPORTUNITY";
        }

        protected override void OnAppearing()
        {
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", (message) =>
            {
                // Messages with any other InterfaceTask value are ignored.
                if (message.InterfaceTask == "ResetButtons")
                    ClearSelectedReturns();
            });

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Subscribed again when the page appears.
            MessagingCenter.Unsubscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage");
            base.OnDisappearing();
        }


        private void ClearSelectedReturns()
        {
            foreach (Button b in SelectedButtons)
            {
                b.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            }
            // Replacing the list drops the restyled buttons, so a later reset does not touch them
            // again.
            SelectedButtons = new List<Button>();
        }

        private void OnReturn_Clicked(object sender, EventArgs e)
        {
            ClearSelectedReturns();
            // Throws InvalidCastException if this handler is attached to anything other than a
            // Button.
            Button b = (Button)sender;
            SelectedButtons.Add(b);
            b.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
        }

    }
}
