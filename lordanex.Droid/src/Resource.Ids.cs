#pragma warning disable 1591

namespace lordanex.Droid
{
    /// <summary>
    /// The ids of the resources in Resources/ that the head's code uses (aapt assigns them in a
    /// Xamarin.Android build).
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            // aapt resource value: 0x7f080000
            public const int activitybackground = 2131165184;

            // aapt resource value: 0x7f0800d6
            public const int icon = 2131165398;

            static Drawable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable()
            {
            }
        }

        public partial class Layout
        {
            // aapt resource value: 0x7f0b0000
            public const int Tabbar = 2131427328;

            // aapt resource value: 0x7f0b0001
            public const int Toolbar = 2131427329;

            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout()
            {
            }
        }
    }
}

#pragma warning restore 1591
