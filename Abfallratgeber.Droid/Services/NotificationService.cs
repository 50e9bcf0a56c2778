/*
 * Builds and posts the app's local notifications from any context. SendNotification creates a tap
 * intent that opens MainActivity. It optionally adds a snooze action that broadcasts the
 * notification ID and message to SnoozeBroadcastReceiver. On Android O and later it registers the
 * standard channel before posting. The notification ID is used as the request code for both
 * pending intents and as the ID passed to Notify, so posting again with an ID already in use
 * replaces that notification.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using System;
using Autofac;
using Abfallratgeber.Interfaces;
using Abfallratgeber.Interfaces.Services;
using NativeFeatures.Droid;
using Application = Android.App.Application;

namespace Abfallratgeber.Droid.Services
{
    public class NotificationService
    {
        /// <summary>
        /// CreateNotificationChannel and SetChannelId must use this same ID for the notification to
        /// appear on Android O and later.
        /// </summary>
        private static readonly string NotificationChannelId = "de.valrazo.abfallratgeber.notificationchannel.standard";

        public static void SendNotification(Context context, int notificationId, string title, string message, bool hasSnoozeButton = false)
        {
            string ticker = context.Resources.GetString(Resource.String.PushNotificationTicker);
            Android.Net.Uri uri = RingtoneManager.GetActualDefaultRingtoneUri(context, RingtoneType.Notification);
            var manager = NotificationManager.FromContext(context);

            var intent = new Intent(context, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);

            // Using notificationId as the request code keeps the tap intents of different
            // notifications distinct. OneShot lets each tap intent be used only once.
            PendingIntent pendingIntent = PendingIntent.GetActivity(context, notificationId, intent,
                PendingIntentFlags.OneShot
                | PendingIntentFlags.Immutable);

            var snoozeIntent = new Intent(context, typeof(SnoozeBroadcastReceiver));
            snoozeIntent.SetAction(Constants.ACTION_SNOOZE);
            snoozeIntent.PutExtra(Constants.EXTRA_NOTIFICATION_ID, notificationId);
            snoozeIntent.PutExtra(Constants.EXTRA_MESSAGE, message);

            PendingIntent snoozePendingIntent = PendingIntent.GetBroadcast(context, notificationId, snoozeIntent, PendingIntentFlags.Immutable);

            NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(context)
                    .SetSmallIcon(Resource.Drawable.notification_icon)
                    .SetAutoCancel(true)
                    .SetLights((int)Color.Red, 500, 1000)
                    .SetSound(uri)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(message))
                    .SetContentTitle(title)
                    .SetTicker(ticker)
                    .SetContentIntent(pendingIntent);

            // The snooze action is added only when it is requested and the device runs Android N
            // or later.
            if (hasSnoozeButton && Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                notificationBuilder = notificationBuilder.AddAction(Resource.Drawable.outline_timelapse_24, context.GetString(Resource.String.PushNotificationSnooze), snoozePendingIntent);
            }

            // Creating a channel with an existing ID does not duplicate it, so doing this on every
            // notification is allowed.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                manager.CreateNotificationChannel(CreateNotificationChannel(context));
                notificationBuilder.SetChannelId(NotificationChannelId);
            }

            manager.Notify(notificationId, notificationBuilder.Build());
        }

        /// <summary>
        /// The channel has default importance, no vibration, lights enabled and full content
        /// visible on the lock screen. Its user-visible name comes from a string resource.
        /// </summary>
        private static NotificationChannel CreateNotificationChannel(Context context)
        {
            string name = context.GetString(Resource.String.PushNotificationChannelDescription);
            NotificationChannel notificationChannel = new NotificationChannel(NotificationChannelId, name, NotificationImportance.Default);
            notificationChannel.EnableVibration(false);
            notificationChannel.EnableLights(true);
            notificationChannel.LockscreenVisibility = NotificationVisibility.Public;

            return notificationChannel;
        }
    }
}
