using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lordanex
{
    public partial class ProfileCardControl : ContentView
    {
        UserDetails _userDetails;

        /// <summary>
        /// Every change, including one made by a XAML binding, calls OnUserDetailsChanged.
        /// </summary>
        public static readonly BindableProperty UserDetailsProperty =
            BindableProperty.Create(
                "UserDetails",
                typeof(UserDetails),
                typeof(ProfileCardControl),
                null,
                propertyChanged: OnUserDetailsChanged);

        public event EventHandler Clicked;

        public UserDetails UserDetails
        {
            get => (UserDetails)GetValue(UserDetailsProperty);
            set
            {
                SetValue(UserDetailsProperty, value);
                // Only assignments through this setter update the field; bindings call SetValue
                // directly and skip it.
                _userDetails = value;
            }
        }

        public ProfileCardControl()
        {
            InitializeComponent();
            BindingContext = _userDetails;
        }
    }
}
