/*
 * Turns incoming Firebase Cloud Messaging messages into local notifications. A message with a
 * notification payload shows its body under the app name. Otherwise the first data value is shown
 * with the title "Debug Message". Each kind uses a fixed ID, 22011 or 22022, so a new message
 * replaces the previous notification of the same kind.
 */
using Android.App;
using Android.Util;
using Firebase.Messaging;
using System.Linq;

namespace Abfallratgeber.Droid.Services
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class AppFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            string TAG = nameof(AppFirebaseMessagingService);

            if (message.GetNotification() != null)
            {
                Log.Debug(TAG, "Notification Message Body: " + message.GetNotification().Body);

                NotificationService.SendNotification(
                    this,
                    22011,
                    GetString(Resource.String.app_name),
                    message.GetNotification().Body);
            }
            else
            {
                NotificationService.SendNotification(
                    this,
                    22022,
                    "Debug Message",
                    message.Data.Values.First());
            }
        }
    }
}
