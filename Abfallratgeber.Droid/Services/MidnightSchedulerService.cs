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
        /// 86,400,000 ms, the repeat interval SetRepeating expects in milliseconds.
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
            var dayOfMonth = DateTime.Now;
            Calendar currentTime = Calendar.GetInstance(Java.Util.Locale.Germany);

            // Calendar months are zero-based, so a DateTime month of 3 becomes 2. The trigger is
            // 00:20:00 of today.
            currentTime.Set(dayOfMonth.Year, dayOfMonth.Month - 1, dayOfMonth.Day, 0, 20, 0);
            Date teatime = currentTime.Time;


            Intent midnightIntent = new Intent(_context, _receiverType);
            midnightIntent.PutExtra("request_code", 233000);

            // CancelCurrent replaces an earlier midnight alarm with this request code, so repeated
            // calls never stack alarms. Today's 00:20 is usually past, so the first run fires at
            // once, then every 24 hours.
            var midnightAlarmPendingIntent = PendingIntent.GetBroadcast(_context, 233000, midnightIntent, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);

            _alarmManager.SetRepeating(AlarmType.RtcWakeup, teatime.Time, MidnightSchedulerService.DayInMillis, midnightAlarmPendingIntent);
        }
    }
}
