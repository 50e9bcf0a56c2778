// Stand-in for the Xamarin.Firebase.Messaging binding: a settable push token, the messaging service base, and delivery of a message.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Gms.Tasks;

namespace Firebase.Messaging
{
    public class FirebaseMessaging : Java.Lang.Object
    {
        public const string MessagingEventAction = "com.google.firebase.MESSAGING_EVENT";

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();
        /// <summary>Stand-in answer: the token GetToken yields (null: none).</summary>
        public static string Token { get; set; } = "standin-fcm-token";

        public Task GetToken() => Tasks.ForResult(Token == null ? null : new Java.Lang.String(Token));

        /// <summary>Stand-in for a push arriving: each app service filtering MESSAGING_EVENT gets it on the main loop; returns how many.</summary>
        public static int Deliver(RemoteMessage message)
        {
            var services = StandIn.ComponentsFor(MessagingEventAction).Where(t => typeof(FirebaseMessagingService).IsAssignableFrom(t)).ToList();
            foreach (var type in services)
                StandIn.Post(() => ((FirebaseMessagingService)StandIn.StartService(type)).OnMessageReceived(message));
            return services.Count;
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification _notification;

        /// <summary>Stand-in: a message with data and, when body or title is given, a notification part.</summary>
        public RemoteMessage(IDictionary<string, string> data, string notificationBody = null, string notificationTitle = null)
        {
            Data = data ?? new Dictionary<string, string>();
            if (notificationBody != null || notificationTitle != null) _notification = new Notification(notificationTitle, notificationBody);
        }

        public IDictionary<string, string> Data { get; }
        public Notification GetNotification() => _notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}
