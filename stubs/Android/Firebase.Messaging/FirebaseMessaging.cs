// Stand-in for Firebase.Messaging (Xamarin.Firebase.Messaging): the messaging service base class the
// head's receiver derives from, and the message it receives.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Messaging
{
    /// <summary>
    /// Android creates the service declared with the MESSAGING_EVENT intent filter and calls it with
    /// each new token and each data message.
    /// </summary>
    public class FirebaseMessagingService : Service
    {
        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; private set; }
    }
}
