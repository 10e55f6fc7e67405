using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lordanex.Models;

namespace lordanex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriveHeaderControl : Frame
    {
        /// <summary>
        /// Registers UserDetails with a two-way default binding mode and a default of null, so a
        /// binding pushes changes back to its source.
        /// </summary>
        public static readonly BindableProperty UserDetailsProperty = BindableProperty.Create("UserDetails", typeof(UserDetail), typeof(DriveHeaderControl), default(UserDetail), BindingMode.TwoWay);
        public UserDetail UserDetails
        {
            // Reads and writes go through the bindable property store, so bindings and change
            // notifications see them.
            get => (UserDetail)GetValue(UserDetailsProperty);
            set => SetValue(UserDetailsProperty, value);
        }

        public DriveHeaderControl()
        {
            // Builds the XAML-defined visual tree.
            InitializeComponent();
        }

        private void Profile_Tapped(object sender, EventArgs e)
        {
        }
    }
}
