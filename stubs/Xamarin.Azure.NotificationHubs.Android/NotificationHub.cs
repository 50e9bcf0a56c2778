// Stand-in for the Xamarin.Azure.NotificationHubs.Android binding: records hub registrations instead of calling the hub.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class Registration : Java.Lang.Object
    {
        public string RegistrationId { get; internal set; }
        public string HubName { get; internal set; }
        public string PNSHandle { get; internal set; }
        public string[] Tags { get; internal set; }
    }

    public class NotificationHub : Java.Lang.Object
    {
        private readonly string _hubName;

        /// <summary>Stand-in record: every registration made, in order.</summary>
        public static List<Registration> Registrations { get; } = new List<Registration>();
        /// <summary>Stand-in answer: when set, Register throws it.</summary>
        public static Exception Failure { get; set; }

        /// <summary>
        /// Keeps only the hub name; the connection string and context go unused.
        /// </summary>
        public NotificationHub(string notificationHubPath, string connectionString, Context context) { _hubName = notificationHubPath; }

        /// <summary>
        /// Records the registration locally instead of sending it to the hub service as the binding
        /// does.
        /// </summary>
        public Registration Register(string pnsHandle, params string[] tags)
        {
            if (Failure != null) throw Failure;
            Registration r;
            lock (Registrations)
            {
                r = new Registration { RegistrationId = "standin-registration-" + (Registrations.Count + 1), HubName = _hubName, PNSHandle = pnsHandle, Tags = tags ?? new string[0] };
                Registrations.Add(r);
            }
            StandIn.Print($"[hub] {_hubName}: registered {pnsHandle} as {r.RegistrationId}");
            return r;
        }
    }
}
