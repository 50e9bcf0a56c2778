/*
 * Forwards app events to Firebase Analytics. The two shorter overloads wrap their arguments in a
 * dictionary and delegate to the dictionary overload, which copies the entries into a Bundle and
 * logs it under the event ID.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Firebase.Analytics;
using Abfallratgeber.Interfaces;
using Abfallratgeber.Interfaces.Services;

namespace Abfallratgeber.Droid.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        private Context _context;

        public AnalyticsService(Context context)
        {
            _context = context;
        }

        public void LogEvent(string eventId)
        {
            LogEvent(eventId, new Dictionary<string, string> { { "", "" } });
        }

        public void LogEvent(string eventId, string paramName, string value)
        {
            LogEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }

        public void LogEvent(string eventId, Dictionary<string, string> parameters)
        {
            FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(_context);

            // A null dictionary returns before anything is logged, so the event is dropped.
            if (parameters == null)
            {
                return;
            }

            Bundle bundle = new Bundle();

            // Each entry writes its key to ItemId and its value to ItemName. A later entry
            // overwrites an earlier one, so the bundle holds only the last pair.
            foreach (KeyValuePair<string, string> entry in parameters)
            {
                bundle.PutString(FirebaseAnalytics.Param.ItemId, entry.Key.ToString());
                bundle.PutString(FirebaseAnalytics.Param.ItemName, entry.Value.ToString());
            }

            firebaseAnalytics.LogEvent(eventId, bundle);
        }
    }
}
