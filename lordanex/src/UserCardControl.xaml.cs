/*
 * A Frame-based card exposes bindable user details and, when its profile is tapped, closes the
 * Shell flyout and navigates to the "profile" route.
 */
using System;

using Xamarin.Forms;

namespace lordanex
{
    public partial class UserCardControl : Frame
    {
        /// <summary>
        /// One-way with a null default, so bound user details flow into the card but never back.
        /// </summary>
        public static readonly BindableProperty UserDetailsProperty =
            BindableProperty.Create(nameof(UserDetails), typeof(Models.UserDetail), typeof(UserCardControl), null, BindingMode.OneWay);

        public Models.UserDetail UserDetails
        {
            get { return (Models.UserDetail)GetValue(UserDetailsProperty); }
            set { SetValue(UserDetailsProperty, value); }
        }
        public UserCardControl()
        {
            InitializeComponent();
        }

        private async void Profile_Tapped(object sender, EventArgs e)
        {
            // The flyout is closed before navigating so it does not stay open once the profile
            // route loads.
            Shell.Current.FlyoutIsPresented = false;
            
            await Shell.Current.GoToAsync("profile");
        }
    }
}
