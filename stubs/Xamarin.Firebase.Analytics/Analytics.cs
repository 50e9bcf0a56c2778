// Stand-in for the Xamarin.Firebase.Analytics binding: records each logged event with its parameters.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics Instance = new FirebaseAnalytics();

        public static class Param
        {
            public const string ItemId = "item_id";
            public const string ItemName = "item_name";
        }

        /// <summary>Stand-in record of one logged event.</summary>
        public sealed class Event
        {
            public string Name { get; internal set; }
            public Dictionary<string, string> Parameters { get; internal set; }
            public override string ToString() => Name + " {" + string.Join(", ", Parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        /// <summary>Stand-in record: every event logged, in order.</summary>
        public static List<Event> Events { get; } = new List<Event>();

        /// <summary>
        /// Ignores the context and always returns the one shared instance.
        /// </summary>
        public static FirebaseAnalytics GetInstance(Context context) => Instance;

        /// <summary>
        /// Records and prints the event; nothing is sent to Firebase, unlike the library.
        /// </summary>
        public void LogEvent(string name, Bundle parameters)
        {
            var e = new Event { Name = name, Parameters = parameters?.KeySet().ToDictionary(k => k, k => parameters.GetString(k)) ?? new Dictionary<string, string>() };
            lock (Events) Events.Add(e);
            StandIn.Print("[analytics] " + e);
        }
    }
}
