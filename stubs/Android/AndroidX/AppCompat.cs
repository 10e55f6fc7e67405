// Stand-in for AndroidX.AppCompat (Xamarin.AndroidX.AppCompat): the activity base and the toolbar.
using Android.Graphics;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>
    /// The action bar the Forms activity inflates from its ToolbarResource.
    /// </summary>
    public class Toolbar : Java.Lang.Object
    {
        internal int TitleTextColor { get; private set; }

        public void SetTitleTextColor(int color)
        {
            TitleTextColor = color;
        }
    }
}
