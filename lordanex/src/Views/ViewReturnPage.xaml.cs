/*
 * Code-behind for a Xamarin.Forms page that lists return opportunities and yes/no items, bound to
 * a view model it creates itself. Appearing and disappearing run the view model's lifecycle
 * commands and attach or detach a row-tap handler and a MessagingCenter subscription. Yes/no
 * buttons swap between two application styles. List-row buttons also record themselves in
 * SelectedButtons and publish a YesNoMessage carrying a status id read from their
 * CommandParameter. A "ResetButtons" message restyles every recorded button and empties the
 * record.
 */
using System;
using System.Collections.Generic;
using lordanex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewReturnPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also used as the BindingContext, so the lifecycle
        /// commands run on the same instance the bindings read.
        /// </summary>
        ViewReturnViewModel _viewModel;

        /// <summary>
        /// Row buttons styled through OnYesClicked or OnNoClicked since the last reset. Every click
        /// appends, so a button pressed twice appears twice; restyling it again has no further
        /// effect.
        /// </summary>
        List<Button> SelectedButtons = new List<Button>();

        public ViewReturnPage()
        {
            InitializeComponent();
            LoadNavigationTemplate();
            lvReturnOpportunity.ItemTemplate = CreateReturnOpportunityTemplate();
            // A factory-based DataTemplate calls CreateReturnItemCell for each cell it creates.
            LvMultipleSelect.ItemTemplate = new DataTemplate(CreateReturnItemCell);
            _viewModel = new ViewReturnViewModel();
            BindingContext = _viewModel;
            Title = "RETURN OPPORTUNITY";
        }

        protected override void OnAppearing()
        {
            _viewModel.OnAppearing.Execute(null);

            // Attached here and removed in OnDisappearing, so returning to the page does not stack
            // a second handler.
            LvMultipleSelect.ItemTapped += OnItemTapped;

            // Keyed to this page instance; any other InterfaceTask value is ignored.
            MessagingCenter.Subscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage", (message) => 
            {
                if (message.InterfaceTask == "ResetButtons")
                {
                    ClearYesNo();
                }

            });

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            _viewModel.OnDisappearing.Execute(null);

            LvMultipleSelect.ItemTapped -= OnItemTapped;

            // Pairs with the Subscribe in OnAppearing, so each appearance holds at most one
            // subscription.
            MessagingCenter.Unsubscribe<UserInterfaceTaskMessage>(this, "UserInterfaceTaskMessage");
            base.OnDisappearing();
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing SelectedItem drops the row highlight after a tap; a null item is left
            // alone.
            if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null; //deselect row
        }

        void ClearYesNo()
        {
            foreach (var item in SelectedButtons)
            {
                item.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            }
            // Replaced with a new list rather than cleared, so the next round of clicks starts
            // empty.
            SelectedButtons = new List<Button>();
        }

        /// <summary>
        /// The fixed Q1 to Q4 and manager-intro pairs only restyle their own two buttons. They are
        /// not added to SelectedButtons, so ResetButtons leaves them as they are, and they send no
        /// message.
        /// </summary>
        void OnQ1DisplayYesClicked(object sender, EventArgs e)
        {
            btnQ1DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            btnQ1DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
        }
        void OnQ1DisplayNoClicked(object sender, EventArgs e)
        {
            btnQ1DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            btnQ1DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
        }

        void OnQ2DisplayYesClicked(object sender, EventArgs e)
        {
            btnQ2DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            btnQ2DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
        }
        void OnQ2DisplayNoClicked(object sender, EventArgs e)
        {
            btnQ2DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            btnQ2DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
        }

        void OnQ3DisplayYesClicked(object sender, EventArgs e)
        {
            btnQ3DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            btnQ3DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
        }
        void OnQ3DisplayNoClicked(object sender, EventArgs e)
        {
            btnQ3DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            btnQ3DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
        }

        void OnQ4DisplayYesClicked(object sender, EventArgs e)
        {
            btnQ4DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            btnQ4DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
        }
        void OnQ4DisplayNoClicked(object sender, EventArgs e)
        {
            btnQ4DisplayYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            btnQ4DisplayNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
        }

        void OnMgrIntroYesClicked(object sender, EventArgs e)
        {
            btnMgrIntroYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            btnMgrIntroNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
        }
        void OnMgrIntroNoClicked(object sender, EventArgs e)
        {
            btnMgrIntroYes.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            btnMgrIntroNo.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
        }

        /// <summary>
        /// Expects the button's parent to be a Grid whose child at index 1 is Yes and index 2 is
        /// No. Pressing Yes restyles index 2 as not selected. A parent of any other type makes the
        /// cast throw.
        /// </summary>
        void OnYesClicked(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            SelectedButtons.Add(btn);
            Grid grid = (Grid)btn.Parent;
            btn.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            if (grid.Children.Count > 2 && grid.Children[2] is Button otherButton)
            {
                otherButton.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            }

            if (btn.CommandParameter != null)
            {
                // The parameter must read as an integer. For example, "7" gives StatusId 7, while
                // a non-numeric value makes int.Parse throw before anything is sent.
                var thisStatusId = btn.CommandParameter.ToString();

                MessagingCenter.Send(new YesNoMessage
                {
                    StatusId = int.Parse(thisStatusId),
                    IsYes = true
                }, "YesNoMessage");
            }
        }

        /// <summary>
        /// Mirror of OnYesClicked: the partner Yes button is looked up at index 1, and the message
        /// carries IsYes false.
        /// </summary>
        void OnNoClicked(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            SelectedButtons.Add(btn);
            Grid grid = (Grid)btn.Parent;
            btn.Style = (Style)Application.Current.Resources["ButtonReturnYesNoSelected"];
            if (grid.Children.Count > 1 && grid.Children[1] is Button otherButton)
            {
                otherButton.Style = (Style)Application.Current.Resources["ButtonReturnYesNoNotSelected"];
            }

            if (btn.CommandParameter != null)
            {
                var thisStatusId = btn.CommandParameter.ToString();

                MessagingCenter.Send(new YesNoMessage
                {
                    StatusId = int.Parse(thisStatusId),
                    IsYes = false
                }, "YesNoMessage");
            }
        }

        public void OnTapPlay(System.Object sender, System.EventArgs e)
        {
        }

        public void OnTapFade(System.Object sender, System.EventArgs e)
        {
        }

    }
}
