/*
 * A Frame card holding a bindable UserDetail value; its Profile_Tapped handler closes the Shell
 * flyout, then navigates to the "profile" route.
 */
using lordanex.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lordanex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserCardControlMenu : Frame
    {
        /// <summary>
        /// One-way binding with a null default, so UserDetails stays null until a source is bound.
        /// </summary>
        public static readonly BindableProperty UserDetailsProperty =
            BindableProperty.Create(nameof(UserDetails), typeof(UserDetail), typeof(UserCardControlMenu), null, BindingMode.OneWay);
        
        public UserDetail UserDetails
        {
            get { return (UserDetail)GetValue(UserDetailsProperty); }
            set { SetValue(UserDetailsProperty, value); }
        }

        public UserCardControlMenu()
        {
            InitializeComponent();
        }

        async void Profile_Tapped(object sender, EventArgs e)
        {
            // The flyout is closed before navigating, so it does not stay open over the profile
            // page.
            Shell.Current.FlyoutIsPresented = false;
            await Shell.Current.GoToAsync("profile");
        }
    }

}
