/*
 * A Frame-based card that exposes a bindable UserDetail value so pages can bind user data into it.
 */
using lordanex.Models;
using System;
using Xamarin.Forms;

namespace lordanex
{
    public partial class ProfileCardControl : Frame
    {
        public UserDetail UserDetails
        {
            get => (UserDetail)GetValue(UserDetailsProperty);
            set => SetValue(UserDetailsProperty, value);
        }

        /// <summary>
        /// Defaults to null and binds one-way, so source changes update the card but do not flow
        /// back.
        /// </summary>
        public static readonly BindableProperty UserDetailsProperty = BindableProperty.Create(nameof(UserDetails), typeof(UserDetail), typeof(UserCardControl), null, BindingMode.OneWay);
        public ProfileCardControl()
        {
            InitializeComponent();
        }

        void Profile_Tapped(System.Object sender, System.EventArgs e)
        {

        }
    }
}
