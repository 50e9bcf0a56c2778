/*
 * Handles the snooze action from a reminder notification. It reads the notification ID and message
 * from the intent, schedules the same message again one hour later through
 * AlarmNotificationService and removes the notification that is currently shown.
 */
using Android.App;
using Android.Content;
using Android.Util;
using NativeFeatures.Droid;
using System;

namespace Abfallratgeber.Droid.Services
{
    [BroadcastReceiver(Exported = false)]
    public class SnoozeBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null || context == null)
                return;

            if (intent.Action == Constants.ACTION_SNOOZE)
            {
                // -1 marks a missing ID, in which case nothing is scheduled or cancelled.
                int notificationId = intent.GetIntExtra(Constants.EXTRA_NOTIFICATION_ID, -1);
                string message = intent.GetStringExtra(Constants.EXTRA_MESSAGE);

                var alarmNotificationService = new AlarmNotificationService(context, typeof(AlarmBroadcastReceiver));
                if (notificationId != -1)
                {
                    try
                    {
                        alarmNotificationService.SetSnoozeAlarm(notificationId, message, DateTime.Now.AddHours(1));
                        // The notification is cancelled only after the snooze alarm was set. If
                        // SetSnoozeAlarm throws, the notification stays visible and the error is
                        // only logged.
                        NotificationManager.FromContext(context).Cancel(notificationId);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(nameof(SnoozeBroadcastReceiver), $"OnReceive: Error {ex.Message}, Notification {notificationId}, Message {message}");
                    }
                }
            }
        }
    }
}
