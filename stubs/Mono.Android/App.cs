// Stand-in for Mono.Android's Android.App: activities, services, attributes, alarms, pending intents, notifications, dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    public class Application : Context
    {
        public static Context Context => StandIn.App;
    }

    public class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }

    public class Activity : Context
    {
        private Window _window;

        public Intent Intent { get; set; }
        public Window Window => _window ??= new Window(this);
        public View CurrentFocus => Window.DecorView.FindFocus();
        public bool IsFinishing { get; internal set; }
        internal bool Resumed;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }

        /// <summary>
        /// Always passes a null bundle, so saved state is never restored, unlike Android, which
        /// hands OnCreate the saved bundle when an activity is re-created.
        /// </summary>
        internal void Create() { OnCreate(null); OnStart(); }
        internal void Resume() { if (!Resumed) { Resumed = true; OnResume(); } }
        internal void Pause() { if (Resumed) { Resumed = false; OnPause(); } }
        internal void Destroy() { Pause(); OnStop(); OnDestroy(); }
        internal void NewIntent(Intent intent) => OnNewIntent(intent);

        public virtual void OnBackPressed() => Finish();
        public virtual void Finish() => StandIn.Finish(this);

        public void SetContentView(View view)
        {
            var decor = (ViewGroup)Window.DecorView;
            decor.RemoveAllViews();
            decor.AddView(view);
        }

        public void SetContentView(int layoutResId) => SetContentView(LayoutInflater.From(this).Inflate(layoutResId, null));
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public void RequestPermissions(string[] permissions, int requestCode) => StandIn.RequestPermissions(this, permissions, requestCode);
        /// <summary>
        /// Returns one fixed value for every permission and ignores the argument; Android answers
        /// per permission.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => StandIn.ShowPermissionRationale;
    }

    public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    public class AlarmManager : Java.Lang.Object
    {
        private static readonly AlarmManager Instance = new AlarmManager();
        private static readonly List<Alarm> Pending = new List<Alarm>();

        /// <summary>Stand-in record of one set alarm.</summary>
        public sealed class Alarm
        {
            public long TriggerAtMillis { get; internal set; }
            public long IntervalMillis { get; internal set; }
            public PendingIntent Operation { get; internal set; }
            public DateTime Trigger => DateTimeOffset.FromUnixTimeMilliseconds(TriggerAtMillis).LocalDateTime;
            public override string ToString() => $"{Trigger:yyyy-MM-dd HH:mm:ss}{(IntervalMillis > 0 ? $" every {TimeSpan.FromMilliseconds(IntervalMillis)}" : "")} {Operation}";
        }

        /// <summary>Stand-in: the alarms now set, earliest first.</summary>
        public static IReadOnlyList<Alarm> Alarms { get { lock (StandIn.Gate) return Pending.OrderBy(a => a.TriggerAtMillis).ToList(); } }

        public static AlarmManager FromContext(Context context) => Instance;

        /// <summary>
        /// The alarm type is ignored and every trigger is read as Unix milliseconds.
        /// ElapsedRealtime triggers, which Android counts from boot, therefore land near 1970 here.
        /// Set is also stored as exact, while Android may defer it.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(triggerAtMillis, 0, operation);
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(triggerAtMillis, 0, operation);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add(triggerAtMillis, 0, operation);
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Add(triggerAtMillis, intervalMillis, operation);

        public void Cancel(PendingIntent operation)
        {
            lock (StandIn.Gate) Pending.RemoveAll(a => a.Operation.Key == operation.Key);
            StandIn.Trace("[alarm] cancel " + operation);
        }

        private static void Add(long trigger, long interval, PendingIntent operation)
        {
            var alarm = new Alarm { TriggerAtMillis = trigger, IntervalMillis = interval, Operation = operation };
            lock (StandIn.Gate)
            {
                Pending.RemoveAll(a => a.Operation.Key == operation.Key);
                Pending.Add(alarm);
            }
            StandIn.Trace("[alarm] set " + alarm);
        }

        internal static List<Alarm> TakeDue(long now)
        {
            lock (StandIn.Gate)
            {
                var due = Pending.Where(a => a.TriggerAtMillis <= now).OrderBy(a => a.TriggerAtMillis).ToList();
                foreach (var a in due)
                {
                    Pending.Remove(a);
                    if (a.IntervalMillis <= 0 || a.Operation.IsCanceled) continue;
                    var next = a.TriggerAtMillis;
                    while (next <= now) next += a.IntervalMillis;
                    Pending.Add(new Alarm { TriggerAtMillis = next, IntervalMillis = a.IntervalMillis, Operation = a.Operation });
                }
                return due;
            }
        }

        internal static void Clear() { lock (StandIn.Gate) Pending.Clear(); }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000, Mutable = 0x02000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private static readonly Dictionary<string, PendingIntent> Live = new Dictionary<string, PendingIntent>();

        public class CanceledException : Exception
        {
            public CanceledException(string message) : base(message) { }
        }

        private PendingIntent(string kind, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            Kind = kind; RequestCode = requestCode; Intent = new Intent(intent); Flags = flags;
        }

        /// <summary>Stand-in: "activity", "broadcast" or "service".</summary>
        public string Kind { get; }
        public int RequestCode { get; }
        /// <summary>Stand-in: the intent that Send delivers.</summary>
        public Intent Intent { get; }
        public PendingIntentFlags Flags { get; }
        public bool IsCanceled { get; private set; }
        /// <summary>
        /// Only target class, action and data count here. Android's intent match also compares
        /// categories, type and package, so intents that differ only in those share one
        /// PendingIntent here but not on a device.
        /// </summary>
        internal string Key => $"{Kind}|{RequestCode}|{Intent.FilterKey}";

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get("activity", requestCode, intent, flags);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get("broadcast", requestCode, intent, flags);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get("service", requestCode, intent, flags);

        /// <summary>
        /// The context is ignored and the Immutable and Mutable flags are never checked. Android
        /// throws for apps targeting Android 12 or later when neither flag is given.
        /// </summary>
        private static PendingIntent Get(string kind, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var probe = new PendingIntent(kind, requestCode, intent, flags);
            lock (StandIn.Gate)
            {
                Live.TryGetValue(probe.Key, out var existing);
                if (flags.HasFlag(PendingIntentFlags.NoCreate)) return existing;
                if (existing != null && flags.HasFlag(PendingIntentFlags.CancelCurrent)) { existing.IsCanceled = true; existing = null; }
                if (existing == null) return Live[probe.Key] = probe;
                if (flags.HasFlag(PendingIntentFlags.UpdateCurrent)) existing.Intent.ReplaceExtras(intent);
                return existing;
            }
        }

        public void Cancel()
        {
            lock (StandIn.Gate)
            {
                IsCanceled = true;
                if (Live.TryGetValue(Key, out var live) && live == this) Live.Remove(Key);
            }
        }

        public void Send()
        {
            if (IsCanceled) throw new CanceledException("PendingIntent canceled: " + this);
            if (Flags.HasFlag(PendingIntentFlags.OneShot)) Cancel();
            var intent = new Intent(Intent);
            switch (Kind)
            {
                case "broadcast": StandIn.SendBroadcast(intent); break;
                case "activity": StandIn.StartActivity(intent); break;
                // A service intent starts only by its target type, so its action and extras are
                // dropped, unlike Android, which delivers the whole intent to the service.
                default: StandIn.Post(() => StandIn.StartService(intent.TargetType)); break;
            }
        }

        internal static void Clear() { lock (StandIn.Gate) Live.Clear(); }

        public override string ToString() => $"PendingIntent {{ {Kind} #{RequestCode} {Intent} }}";
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public bool Vibration { get; private set; }
        public bool Lights { get; private set; }
        public void EnableVibration(bool vibration) => Vibration = vibration;
        public void EnableLights(bool lights) => Lights = lights;
    }

    /// <summary>A notification as built by a builder: the stand-in records what it shows.</summary>
    public class Notification : Java.Lang.Object
    {
        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; Intent = intent; }
            public int Icon { get; }
            public string Title { get; }
            public PendingIntent Intent { get; }
        }

        public int Id { get; internal set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Ticker { get; set; }
        public string ChannelId { get; set; }
        public int SmallIcon { get; set; }
        public bool AutoCancel { get; set; }
        public Android.Net.Uri Sound { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public List<Action> Actions { get; } = new List<Action>();

        public override string ToString() =>
            $"#{Id} {Title}: {Text}" + (Actions.Count > 0 ? " [" + string.Join(", ", Actions.Select(a => a.Title)) + "]" : "");
    }

    public class NotificationManager : Java.Lang.Object
    {
        private static readonly NotificationManager Instance = new NotificationManager();
        private static readonly Dictionary<int, Notification> Shown = new Dictionary<int, Notification>();

        /// <summary>Stand-in record: every notification posted, in order.</summary>
        public static List<Notification> Posted { get; } = new List<Notification>();
        /// <summary>Stand-in: the notifications showing now, by id.</summary>
        public static IReadOnlyDictionary<int, Notification> Active { get { lock (StandIn.Gate) return new Dictionary<int, Notification>(Shown); } }
        public static Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

        public static NotificationManager FromContext(Context context) => Instance;

        /// <summary>
        /// Replaces any channel with the same id outright; Android keeps an existing channel's
        /// importance and other settings and updates only its name and description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { lock (StandIn.Gate) Channels[channel.Id] = channel; }

        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            lock (StandIn.Gate) { Shown[id] = notification; Posted.Add(notification); }
            StandIn.Print("[notification] " + notification);
        }

        public void Cancel(int id)
        {
            bool removed;
            lock (StandIn.Gate) removed = Shown.Remove(id);
            if (removed) StandIn.Print($"[notification] #{id} removed");
        }

        internal static void Clear() { lock (StandIn.Gate) { Shown.Clear(); Posted.Clear(); Channels.Clear(); } }
    }

    public class Dialog : Java.Lang.Object { }

    public class AlertDialog : Dialog
    {
        /// <summary>Stand-in record: the last dialog shown.</summary>
        public static AlertDialog LastShown { get; set; }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string PositiveText { get; private set; }
        private EventHandler<DialogClickEventArgs> _positive;

        /// <summary>Stand-in for a tap on the positive button.</summary>
        public void ClickPositive() => _positive?.Invoke(this, new DialogClickEventArgs(-1));

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context) { _context = context; }
            /// <summary>
            /// The theme is ignored here, unlike Android, which styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) { _context = context; }

            public Builder SetTitle(string title) { _dialog.Title = title; return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            /// <summary>
            /// The icon is dropped and never shown or recorded, unlike Android, which puts it in
            /// the dialog title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog.PositiveText = _context.GetString(textId);
                _dialog._positive = handler;
                return this;
            }

            /// <summary>
            /// Returns the one dialog the builder edits, so every Create and Show gives the same
            /// instance and later setter calls still change it. Android builds a new dialog on each
            /// call.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                LastShown = _dialog;
                StandIn.Print($"[dialog] {_dialog.Title}: {_dialog.Message} [{_dialog.PositiveText}]");
                return _dialog;
            }
        }
    }
}
