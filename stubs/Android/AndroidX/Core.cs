// Stand-in for AndroidX.Core (Xamarin.AndroidX.Core): ContextCompat, NotificationCompat.Builder and
// the DrawableCompat namespace, as the head calls them.
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Resources are not compiled here, so every drawable id loads as a blank drawable.
        /// </summary>
        public static Drawable GetDrawable(Context context, int id)
        {
            return new Drawable(id);
        }
    }
}

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification = new Notification();

            public Builder(Context context, string channelId)
            {
                notification.ChannelId = channelId;
            }

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                notification.SmallIcon = icon;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetShowWhen(bool show)
            {
                notification.ShowWhen = show;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build()
            {
                return notification;
            }
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    /// <summary>
    /// The head names this namespace in a using and calls none of its members.
    /// </summary>
    public static class DrawableCompat
    {
    }
}
