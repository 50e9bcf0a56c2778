/*
 * Schedules and cancels Android alarms for stored notifications and keeps the repository's pending
 * states in step with AlarmManager. ProcessPendings works through the delete, modify and activate
 * queues in that order, and ReSetActive registers the active alarms again. Each alarm is a
 * broadcast PendingIntent to the receiver type given at construction, with the item's UniqueId as
 * request code. SetAlarm, CancelAlarm and AlarmExists must therefore build matching intents to
 * address the same alarm.
 */
using Abfallratgeber.Interfaces.Repository;
using Abfallratgeber.Interfaces.Services;
using Abfallratgeber.Models;
using Abfallratgeber.Repositories;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace NativeFeatures.Droid
{
    public class AlarmNotificationService : IAlarmNotificationService
    {
        private Context _context;
        /// <summary>
        /// Receiver class that every alarm intent targets; together with the request code it
        /// identifies an alarm.
        /// </summary>
        private readonly Type _receiverType;
        private AlarmManager _alarmManager;

        private IAlarmNotificationRepository _alarmRepository;
        /// <summary>
        /// Falls back to a new default repository on first read unless one was assigned.
        /// </summary>
        public IAlarmNotificationRepository AlarmRepository
        {
            get { return _alarmRepository ?? (_alarmRepository = new AlarmNotificationRepository()); }
            set { _alarmRepository = value; }
        }

        public AlarmNotificationService(Context context, Type receiverType)
        {
            Log.Debug("AlarmNotificationService", "Initializing AlarmNotificationService");
            _context = context;
            _receiverType = receiverType;
            _alarmManager = AlarmManager.FromContext(_context);
        }

        /// <summary>
        /// Deletes go first so old alarms are cancelled while their rows still exist; stale rows
        /// are then removed before the modify and activate queues are read.
        /// </summary>
        public async Task ProcessPendings()
        {
            //Deletes...
            var deletePendings = await AlarmRepository.GetAllDeletePending();

            if (deletePendings.Count() > 0)
            {
                deletePendings.ForEach(notification =>
                {
                    // Items with UniqueId 0 are skipped, because CancelAlarm addresses alarms by
                    // that id.
                    if (notification.UniqueId != 0)
                    {
                        CancelAlarm(notification);
                    }
                });
            }
            // Delete rows are dropped even when no alarm was found, since CancelAlarm just returns
            // in that case.
            await AlarmRepository.RemoveAllDeletePending();

            //Old messages
            await AlarmRepository.RemoveAllOlderThan(DateTime.Now);

            // Modifies
            var modifiedNotifications = await AlarmRepository.GetAllModifyPending();

            if (modifiedNotifications.Count() > 0)
            {
                foreach (var notification in modifiedNotifications)
                {
                    // The same UniqueId is reused, so cancelling and then setting replaces the
                    // alarm with the new date and message.
                    if (notification.UniqueId != 0)
                    {
                        //cancel & update...
                        CancelAlarm(notification);
                        // Marked active only once its alarm is set; else it stays pending.
                        if (SetAlarm(notification))
                            await AlarmRepository.SetActive(notification.ID, notification.UniqueId);
                    }
                }
            }
            
            // Actives
            var pendingActive = await AlarmRepository.GetAllActivatePending();

            if (pendingActive.Count() > 0)
            {
                foreach (var notification in pendingActive)
                {
                    // set id...
                    notification.UniqueId = Constants.UNIQUE_NOTIFICATION_ID_BASE + notification.ID;
                    // UniqueId is the shared base plus the row ID, so distinct rows get distinct
                    // request codes; SetActive stores it only after SetAlarm succeeds.
                    if (SetAlarm(notification))
                        await AlarmRepository.SetActive(notification.ID, notification.UniqueId);
                }
            }
        }

        /// <summary>
        /// Registers every active item with a nonzero UniqueId again; reusing the request code
        /// replaces any alarm still registered instead of adding a second. SetAlarm failures are
        /// not reported.
        /// </summary>
        public async Task ReSetActive()
        {
            var activeNotifications = await AlarmRepository.GetAllActive();

            if (activeNotifications.Count() > 0)
            {
                activeNotifications.ForEach(notification =>
                {
                    if (notification.UniqueId != 0)
                    {
                        SetAlarm(notification);
                    }
                });
            }
        }
        
        /// <summary>
        /// Schedules a transient item that is not written to the repository and returns SetAlarm's
        /// result.
        /// </summary>
        public bool SetSnoozeAlarm(int id, string message, DateTime notificationDate)
        {
            var notification = new AlarmNotificationItem
            {
                ID = id,
                NotificationDate = notificationDate,
                Message = message
            };

            return SetAlarm(notification);
        }

        public void SetSnoozeAction()
        {
            
        }
        
        /// <summary>
        /// Returns false after logging any exception, so callers leave the item unmarked.
        /// </summary>
        private bool SetAlarm(AlarmNotificationItem notification)
        {
            try
            {
                // A non-Local date is relabelled Local with the same clock fields, not converted;
                // only those fields reach the Calendar, which reads them in the device's default
                // time zone.
                if (notification.NotificationDate.Kind != DateTimeKind.Local)
                {
                    notification.NotificationDate = new DateTime(notification.NotificationDate.Year, notification.NotificationDate.Month, notification.NotificationDate.Day, notification.NotificationDate.Hour, notification.NotificationDate.Minute, notification.NotificationDate.Second, DateTimeKind.Local);
                }
                
                var cal = Java.Util.Calendar.GetInstance(Java.Util.Locale.Germany);
                // Java months are zero-based, so December (12) becomes 11. The resulting Date's
                // Time is epoch milliseconds, the unit RtcWakeup expects.
                cal.Set(notification.NotificationDate.Year, notification.NotificationDate.Month - 1, notification.NotificationDate.Day, notification.NotificationDate.Hour, notification.NotificationDate.Minute, notification.NotificationDate.Second);

                var date = cal.Time;

                var intent = new Intent(_context, _receiverType);
                
                Log.Info("AlarmNotificationService", $"SetAlarm. Date: {date}, Notification ID: {notification?.UniqueId}, Message: {notification?.Message}");
                
                SetIntentExtras(intent, notification);

                // Intent matching ignores extras, so the request code separates alarms.
                // UpdateCurrent swaps new extras into an existing PendingIntent, and Immutable
                // gives the mutability flag that newer Android versions require.
                var pendingIntent = PendingIntent.GetBroadcast(_context, notification.UniqueId, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    // From API 23 the alarm also fires during Doze; SetExact handles 19-22 and
                    // plain Set is used below that.
                    _alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, date.Time, pendingIntent);
                }
                else if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
                {
                    _alarmManager.SetExact(AlarmType.RtcWakeup, date.Time, pendingIntent);
                }
                else
                {
                    _alarmManager.Set(AlarmType.RtcWakeup, date.Time, pendingIntent);
                }
                return true;
            }
            catch (Exception exception)
            {
                Log.Error("SetAlarm", exception.Message);
                return false;
            }
        }
        
        private void CancelAlarm(AlarmNotificationItem notification)
        {
            Log.Info("CancelAlarm", $"Cancelling Alarm. Date: {notification.NotificationDate.ToString()}, Notification ID: {notification.UniqueId}, Message: {notification.Message}");

            if (!AlarmExists(notification))
            {
                Log.Info("CancelAlarm", $"Alarm not found. Notification ID: {notification.UniqueId}");
                return;
            }

            var intent = new Intent(_context, _receiverType);
            SetIntentExtras(intent, notification);
            // CancelCurrent drops any existing PendingIntent and creates an equal fresh one that
            // AlarmManager.Cancel matches; cancelling that one afterwards keeps AlarmExists from
            // finding it later.
            var pendingIntent = PendingIntent.GetBroadcast(_context, notification.UniqueId, intent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);

            _alarmManager.Cancel(pendingIntent);
            pendingIntent.Cancel();
            Log.Info("CancelAlarm", $"Alarm cancelled. Notification ID: {notification.UniqueId}");
        }

        /// <summary>
        /// NoCreate returns null instead of creating a PendingIntent, which makes this a pure
        /// lookup by receiver class and UniqueId.
        /// </summary>
        private bool AlarmExists(AlarmNotificationItem notification)
        {
            var intent = new Intent(_context, _receiverType);
            SetIntentExtras(intent, notification);
            return PendingIntent.GetBroadcast(_context, notification.UniqueId, intent, PendingIntentFlags.NoCreate | PendingIntentFlags.Immutable) != null;
        }

        /// <summary>
        /// The event date travels as text in the yyyy-MM-dd HH:mm:ss pattern, so a reader has to
        /// parse that pattern.
        /// </summary>
        private void SetIntentExtras(Intent alarmIntent, AlarmNotificationItem notification)
        {
            alarmIntent.PutExtra(Constants.EXTRA_TITLE, _context.GetString(Resource.String.PickupDueNotificationTitle));
            alarmIntent.PutExtra(Constants.EXTRA_MESSAGE, notification.Message);
            alarmIntent.PutExtra(Constants.EXTRA_NOTIFICATION_ID, notification.UniqueId);
            alarmIntent.PutExtra(Constants.EXTRA_EVENT_DATE, notification.EventDate.ToString("yyyy-MM-dd HH:mm:ss"));
        }
    }
}
