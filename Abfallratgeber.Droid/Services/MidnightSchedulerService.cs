/*
 * Schedules a repeating daily broadcast to a given receiver type. The intent is tagged with
 * MIDNIGHT_SCHEDULER_REQUEST_CODE so the receiver can tell it apart from reminder alarms.
 */
using Android.App;
using Android.Content;
using Java.Util;
using NativeFeatures.Droid;
using System;

namespace Abfallratgeber.Droid.Services
{
    public interface IMidnightSchedulerService
    {
        void SetMidnightAlarm();
    }

    public class MidnightSchedulerService : IMidnightSchedulerService
    {
        /// <summary>
        /// 24 h × 60 min × 60 s × 1000 = 86,400,000 ms, the repeat interval.
        /// </summary>
        private const long DayInMillis = 24 * 60 * 60 * 1000;
        private Context _context;
        private readonly Type _receiverType;
        private AlarmManager _alarmManager;

        public MidnightSchedulerService(Context context, Type receiverType)
        {
            _context = context;
            _receiverType = receiverType;

            _alarmManager = (AlarmManager)_context.GetSystemService(Context.AlarmService);
        }

        public void SetMidnightAlarm()
        {
            var now = DateTime.Now;
            Calendar calendar = Calendar.GetInstance(Java.Util.Locale.Germany);

            // Java Calendar months are zero-based, hence Month - 1. The trigger is 00:20:00 of the
            // current day, which is usually already past. For example, a call on 5 March at 14:00
            // gets 5 March 00:20. AlarmManager fires a past start time right away and then repeats
            // daily from it.
            calendar.Set(now.Year, now.Month - 1, now.Day, 0, 20, 0);
            Date triggerTime = calendar.Time;


            Intent midnightIntent = new Intent(_context, _receiverType);
            midnightIntent.PutExtra(Constants.EXTRA_REQUEST_CODE, Constants.MIDNIGHT_SCHEDULER_REQUEST_CODE);

            // CancelCurrent cancels any earlier pending intent with this request code, so calling
            // SetMidnightAlarm again leaves a single scheduled alarm.
            var midnightAlarmPendingIntent = PendingIntent.GetBroadcast(_context, Constants.MIDNIGHT_SCHEDULER_REQUEST_CODE, midnightIntent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);

            _alarmManager.SetRepeating(AlarmType.RtcWakeup, triggerTime.Time, MidnightSchedulerService.DayInMillis, midnightAlarmPendingIntent);
        }
    }
}
