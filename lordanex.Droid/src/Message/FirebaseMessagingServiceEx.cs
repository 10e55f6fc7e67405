using System;
using Android.App;
using Firebase.Messaging;

[assembly: Xamarin.Forms.Dependency(typeof(lordanex.Droid.Message.FirebaseMessagingServiceEx))]

namespace lordanex.Droid.Message
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessagingServiceEx : FirebaseMessagingService
    {
        const string Template = "{\"data\":{\"title\":\"Lordanex\",\"body\":\"$(body)\"}}";

        // Forwards the data "body" value to the registered receiver. A missing "body" entry, or no
        // registered receiver, ends in the catch and nothing is raised.
        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
         
            base.OnMessageReceived(remoteMessage);

            var notificationsReceiver = Xamarin.Forms.DependencyService.Get<lordanex.Message.INotificationsReceiver>();

            if (remoteMessage.Data != null)
            {
                try
                {
                    notificationsReceiver.RaiseNotificationReceived(remoteMessage.Data["body"]);
                }
                catch (Exception ex)
                {
                    var errorMessage = ex.Message;
                }

            }
        }

        public override void OnNewToken(string token)
        {
            var context = Android.App.Application.Context;
            base.OnNewToken(token);
            // Overwritten on every token refresh, so App.AppToken always holds the latest token.
            App.AppToken = token;
        }

     
    }
}
