/*
 * A Grid control with two bindable lists of rep list views and rep list view groups, plus an
 * add-button handler that turns the tapped button's tag into a MessagingCenter page request. The
 * tag "event" requests the add-event page, while "position", "activity" and "queue" request the
 * add-rep page.
 */
using System.Collections.Generic;
using lordanex.Models;
using Xamarin.Forms;

namespace lordanex
{
    public partial class SearchBarGridControl : Grid
    {
        /// <summary>
        /// Created with no default value or change callback, so it stays null until bound or set.
        /// </summary>
        public static readonly BindableProperty RepListViewsProperty =
                    BindableProperty.Create(nameof(RepListViews), typeof(List<RepListView>), typeof(SearchBarGridControl));
        public static readonly BindableProperty RepListViewGroupsProperty =
                    BindableProperty.Create(nameof(RepListViewGroups), typeof(List<RepListViewGroup>), typeof(SearchBarGridControl));

        public List<RepListView> RepListViews
        {
            get => (List<RepListView>)GetValue(RepListViewsProperty);
            set => SetValue(RepListViewsProperty, value);
        }

        public List<RepListViewGroup> RepListViewGroups
        {
            get => (List<RepListViewGroup>)GetValue(RepListViewGroupsProperty);
            set => SetValue(RepListViewGroupsProperty, value);
        }

        public SearchBarGridControl()
        {
            InitializeComponent();
        }

        private void AddBtn_Clicked(object sender, System.EventArgs e)
        {
            ImageButton ibtn = (ImageButton)sender;

            if (ibtn == null || ibtn.CommandParameter == null)
                return;

            // The button's CommandParameter must be a SearchBarView; its TagName decides which
            // page is requested.
            string tag = ((SearchBarView)ibtn.CommandParameter).TagName;

            if (tag == null)
                return;

            // ToLower makes the match case-insensitive, so "Event" also matches; unmatched tags
            // send nothing.
            if (tag.ToLower() == "event")
            {
                // Sent under the "UserInterfaceTaskMessage" key, which subscribers must use to
                // receive it.
                MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "LoadAddEventPage" }, "UserInterfaceTaskMessage");
            }
            else if(tag.ToLower() == "position" || tag.ToLower() == "activity" || tag.ToLower() == "queue")
            {
                MessagingCenter.Send(new UserInterfaceTaskMessage { InterfaceTask = "LoadAddRepPage" }, "UserInterfaceTaskMessage");
            }
        }
    }
}
