using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using AndroidX.AppCompat.Widget;
using Android.Graphics;
using Android.Content;

[assembly: ExportRenderer(typeof(lordanex.AppShell), typeof(lordanex.Droid.CustomRenderers.ShellCustomRenderer))]

namespace lordanex.Droid.CustomRenderers 
{
    /// <summary>
    /// Shell renderer whose toolbar tracker always keeps the title text white.
    /// </summary>
    public class ShellCustomRenderer : ShellRenderer
    {
        public ShellCustomRenderer(Context context) : base(context)
        {
        }

        protected override IShellToolbarAppearanceTracker CreateToolbarAppearanceTracker()
        {
            return new ToolbarAppearance();
        }

        /// <summary>
        /// Both SetAppearance and ResetAppearance apply white, so Shell appearance colours never
        /// change the title colour. Dispose has nothing to release.
        /// </summary>
        public class ToolbarAppearance : IShellToolbarAppearanceTracker
        {
            public void Dispose()
            {

            }

            public void ResetAppearance(Toolbar toolbar, IShellToolbarTracker toolbarTracker)
            {
                toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
            }

            public void SetAppearance(Toolbar toolbar, IShellToolbarTracker toolbarTracker, ShellAppearance appearance)
            {
                toolbar.SetTitleTextColor(Android.Graphics.Color.ParseColor("#FFFFFF"));
            }
        }
    }
}
