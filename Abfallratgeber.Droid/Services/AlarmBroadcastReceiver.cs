/*
 * Handles every alarm that AlarmManager delivers to this app, using the request code extra to tell
 * two kinds apart. The daily midnight scheduler broadcast runs
 * AlarmNotificationService.ProcessPendings. Any other alarm is a reminder: it shows a notification
 * with a snooze button and then prunes expired entries through the repository. Both branches call
 * GoAsync before awaiting and Finish afterwards, which keeps the broadcast alive while the async
 * work runs.
 */
using Abfallratgeber.Droid.Services;
using Android.Content;
using Android.Util;
using Autofac;
using NativeFeatures.Droid;
using System;
using Abfallratgeber.Interfaces;
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Repositories;

namespace Abfallratgeber.Droid.Services
{
    [BroadcastReceiver(Name = "de.valrazo.abfallratgeber.AlarmBroadcastReceiver", Enabled = true, Exported = false)]
    public class AlarmBroadcastReceiver : BroadcastReceiver
    {
        private IAlarmNotificationRepository _alarmRepository;
        /// <summary>
        /// The getter creates an AlarmNotificationRepository on first read unless another instance
        /// was assigned through the setter first.
        /// </summary>
        public IAlarmNotificationRepository AlarmRepository
        {
            get
            {
                return _alarmRepository ?? (_alarmRepository = new AlarmNotificationRepository());
            }
            set
            {
                _alarmRepository = value;
            }
        }

        public override async void OnReceive(Context context, Intent intent)
        {
            Log.Debug(nameof(AlarmBroadcastReceiver), "Alarm received");

            if (intent != null && context != null)
            {
                var alarmNotificationService = new AlarmNotificationService(context, typeof(AlarmBroadcastReceiver));

                // Check if this is the midnight scheduler
                var requestCode = intent.GetIntExtra(Constants.EXTRA_REQUEST_CODE, 0);

                // A missing request code extra defaults to 0, so such an intent takes the
                // notification branch unless MIDNIGHT_SCHEDULER_REQUEST_CODE is itself 0.
                if (requestCode == Constants.MIDNIGHT_SCHEDULER_REQUEST_CODE)
                {
                    Log.Debug(nameof(AlarmBroadcastReceiver), "It was the midnight scheduler");


                    // Process pendings; GoAsync keeps the broadcast open until they are done
                    var pendingResult = GoAsync();
                    // GoAsync is obtained before the first await because OnReceive returns at that
                    // await. Finish in the finally releases the broadcast even when processing
                    // throws.
                    try
                    {
                        await alarmNotificationService.ProcessPendings();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(nameof(AlarmBroadcastReceiver), $"OnReceive: Error processing pendings ({ex.Message})");
                    }
                    finally
                    {
                        pendingResult.Finish();
                    }
                }
        
        else
                {
                    // Display Notification
                    string message = intent.GetStringExtra(Constants.EXTRA_MESSAGE);
                    string title = intent.GetStringExtra(Constants.EXTRA_TITLE);
                    // A missing notification ID falls back to UNIQUE_NOTIFICATION_ID_BASE.
                    var notificationId = intent.GetIntExtra(Constants.EXTRA_NOTIFICATION_ID, Constants.UNIQUE_NOTIFICATION_ID_BASE);

                    Log.Debug(nameof(AlarmBroadcastReceiver), $"Preparing notification for notification ID {notificationId}, title '{title}', message '{message}'");
                    // A snooze button is requested here, but NotificationService adds it only on
                    // Android N and later.
                    NotificationService.SendNotification(context, notificationId, title, message, true);

                    // Delete the database entry
                    var pendingResult = GoAsync();
                    try
                    {
                        // Removes every stored entry older than now, not only the one that just
                        // fired.
                        await AlarmRepository.RemoveAllOlderThan(DateTime.Now);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(nameof(AlarmBroadcastReceiver), $"OnReceive: Error resolving IAlarmNotificationRepository ({ex.Message})");
                    }
                    finally
                    {
                        pendingResult.Finish();
                    }
                }
            }
        }
    }
}
