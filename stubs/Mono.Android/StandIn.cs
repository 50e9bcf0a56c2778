// Stand-in device for Mono.Android: boots the app, runs the main loop (posted actions, due alarms), starts activities,
// sends broadcasts, answers permission requests and prints what the device shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    public static class StandIn
    {
        internal static readonly object Gate = new object();
        private static readonly List<(long Due, long Seq, Action Run)> Queue = new List<(long, long, Action)>();
        private static readonly AutoResetEvent Wake = new AutoResetEvent(false);
        private static readonly List<Activity> Stack = new List<Activity>();
        private static readonly LoopContext Loop = new LoopContext();
        private static long _seq;
        private static int _mainThread = -1;
        private static Assembly[] _appAssemblies = new Assembly[0];

        public static Application App { get; private set; } = new Application();
        /// <summary>Folder with the app's resources (values/strings.xml, layout/*.xml); default: Resources next to the program.</summary>
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PackageName { get; set; } = "de.valrazo.abfallratgeber";
        /// <summary>Where the device prints; log lines only when ShowLog.</summary>
        public static TextWriter Out { get; set; } = Console.Out;
        public static bool ShowLog { get; set; } = true;
        /// <summary>Device clock = local time + Shift.</summary>
        public static TimeSpan Shift { get; set; }
        public static DateTime Now => DateTime.Now + Shift;
        public static long NowMillis => DateTimeOffset.Now.ToUnixTimeMilliseconds() + (long)Shift.TotalMilliseconds;

        /// <summary>Every intent passed to StartActivity, including system ones (settings) that the device does not run.</summary>
        public static List<Intent> StartedIntents { get; } = new List<Intent>();
        /// <summary>Exceptions thrown by work on the main loop (the app would have crashed).</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();
        public static IReadOnlyList<Activity> Activities { get { lock (Gate) return Stack.ToList(); } }
        public static Activity CurrentActivity { get { lock (Gate) return Stack.LastOrDefault(); } }

        /// <summary>Permissions: the answer the user gives, whether a rationale is due, what was asked, what is granted.</summary>
        public static Func<string, bool> PermissionAnswer { get; set; } = p => true;
        public static bool ShowPermissionRationale { get; set; }
        public static List<string[]> PermissionRequests { get; } = new List<string[]>();
        public static HashSet<string> GrantedPermissions { get; } = new HashSet<string>();

        public static bool OnMainThread => Thread.CurrentThread.ManagedThreadId == _mainThread;
        /// <summary>The main loop as a SynchronizationContext: what it is given runs on the loop.</summary>
        public static SynchronizationContext SynchronizationContext => Loop;

        /// <summary>Sets the resources folder and the app's assemblies (for its activities, receivers and services).</summary>
        public static void Boot(string resourcesPath, params Assembly[] appAssemblies)
        {
            if (resourcesPath != null) ResourcesPath = resourcesPath;
            _appAssemblies = appAssemblies ?? new Assembly[0];
            App = new Application();
            Print("[device] booted");
        }

        /// <summary>Forgets all device state: queue, activities, alarms, pending intents, notifications, toasts, records.</summary>
        public static void Reset()
        {
            lock (Gate) { Queue.Clear(); Stack.Clear(); StartedIntents.Clear(); Crashes.Clear(); PermissionRequests.Clear(); GrantedPermissions.Clear(); }
            AlarmManager.Clear();
            PendingIntent.Clear();
            NotificationManager.Clear();
            lock (Android.Widget.Toast.Shown) { Android.Widget.Toast.Shown.Clear(); Android.Widget.Toast.LastText = null; }
            AlertDialog.LastShown = null;
            Shift = TimeSpan.Zero;
        }

        public static void Print(string line) { lock (Out) Out.WriteLine(line); }
        internal static void Trace(string line) { if (ShowLog) Print(line); }

        public static void Post(Action action) => PostAt(NowMillis, action);
        public static void PostDelayed(Action action, long delayMillis) => PostAt(NowMillis + delayMillis, action);

        private static void PostAt(long due, Action action)
        {
            lock (Gate) Queue.Add((due, _seq++, action));
            Wake.Set();
        }

        /// <summary>Runs on this thread every posted action that is due and delivers due alarms, until none is left; returns how many ran.</summary>
        public static int RunPending()
        {
            var previous = SynchronizationContext.Current;
            _mainThread = Thread.CurrentThread.ManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(Loop);
            var count = 0;
            try
            {
                while (true)
                {
                    Action next = null;
                    var now = NowMillis;
                    lock (Gate)
                    {
                        var index = -1;
                        for (var i = 0; i < Queue.Count; i++)
                            if (Queue[i].Due <= now && (index < 0 || Queue[i].Due < Queue[index].Due || Queue[i].Due == Queue[index].Due && Queue[i].Seq < Queue[index].Seq)) index = i;
                        if (index >= 0) { next = Queue[index].Run; Queue.RemoveAt(index); }
                    }
                    if (next == null && DeliverDueAlarms() == 0) break;
                    if (next == null) continue;
                    count++;
                    try { next(); }
                    catch (Exception e)
                    {
                        lock (Gate) Crashes.Add(e);
                        Print("[device] crash: " + e);
                    }
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
            return count;
        }

        /// <summary>Runs the loop until the condition holds (true) or the timeout passes (false).</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                if (condition()) return true;
                if (DateTime.UtcNow >= end) return false;
                Wake.WaitOne(20);
            }
        }

        /// <summary>Runs the loop until cancelled: the device program's main loop.</summary>
        public static void RunLoop(CancellationToken cancel)
        {
            while (!cancel.IsCancellationRequested)
            {
                RunPending();
                WaitHandle.WaitAny(new[] { Wake, cancel.WaitHandle }, 50);
            }
        }

        /// <summary>Moves the device clock on and runs what became due (alarms included).</summary>
        public static int Advance(TimeSpan by)
        {
            Shift += by;
            return RunPending();
        }

        /// <summary>Posts the delivery of every alarm that is due; repeating alarms are set again. Returns how many.</summary>
        public static int DeliverDueAlarms() => DeliverAlarmsUntil(Now);

        /// <summary>As DeliverDueAlarms, for the alarms due by the given time, without moving the clock.</summary>
        public static int DeliverAlarmsUntil(DateTime time)
        {
            var due = AlarmManager.TakeDue(new DateTimeOffset(time).ToUnixTimeMilliseconds());
            foreach (var alarm in due.Where(a => !a.Operation.IsCanceled))
            {
                Trace("[alarm] due " + alarm);
                Post(alarm.Operation.Send);
            }
            return due.Count;
        }

        internal static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            if (assembly.IsDynamic) return Type.EmptyTypes;
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        private static IEnumerable<Type> AppTypes() =>
            (_appAssemblies.Length > 0 ? _appAssemblies : AppDomain.CurrentDomain.GetAssemblies()).SelectMany(TypesOf).Where(t => t.IsClass && !t.IsAbstract);

        /// <summary>The app's receivers, activities or services whose intent filter names the action.</summary>
        public static IEnumerable<Type> ComponentsFor(string action) =>
            AppTypes().Where(t => t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions?.Contains(action) == true));

        public static Type MainLauncher =>
            AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Starts the MainLauncher activity (run the loop to see it come up).</summary>
        public static void Launch()
        {
            var main = MainLauncher ?? throw new InvalidOperationException("No activity with MainLauncher = true");
            StartActivity(new Intent(App, main).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask));
        }

        /// <summary>Delivers the intent to its target receiver, or to every enabled receiver whose filter names its action; returns how many.</summary>
        public static int SendBroadcast(Intent intent)
        {
            var targets = intent.TargetType != null
                ? new[] { intent.TargetType }
                : ComponentsFor(intent.Action).Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>()?.Enabled != false).ToArray();
            foreach (var type in targets)
                Post(() =>
                {
                    Trace($"[device] broadcast {intent} -> {type.Name}");
                    ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(App, intent);
                });
            return targets.Length;
        }

        public static Service StartService(Type type)
        {
            var service = (Service)Activator.CreateInstance(type);
            service.OnCreate();
            return service;
        }

        public static void StartActivity(Intent intent)
        {
            lock (Gate) StartedIntents.Add(intent);
            if (intent.TargetType == null || !typeof(Activity).IsAssignableFrom(intent.TargetType))
            {
                Print("[device] start activity " + intent);
                return;
            }
            Post(() => Open(intent));
        }

        private static void Open(Intent intent)
        {
            Activity previous;
            lock (Gate) previous = Stack.LastOrDefault();
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                Activity existing;
                lock (Gate) existing = Stack.LastOrDefault(a => a.GetType() == intent.TargetType);
                if (existing != null)
                {
                    while (CurrentActivity != existing) Remove(CurrentActivity);
                    existing.Intent = intent;
                    existing.NewIntent(intent);
                    existing.Resume();
                    return;
                }
            }
            previous?.Pause();
            var activity = (Activity)Activator.CreateInstance(intent.TargetType);
            activity.Intent = intent;
            lock (Gate) Stack.Add(activity);
            Print("[device] activity " + intent.TargetType.Name);
            activity.Create();
            if (activity.IsFinishing) return;
            activity.Resume();
            if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Remove(previous);
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            Post(() => Remove(activity));
        }

        private static void Remove(Activity activity)
        {
            activity.IsFinishing = true;
            bool wasTop;
            Activity top;
            lock (Gate)
            {
                wasTop = Stack.LastOrDefault() == activity;
                if (!Stack.Remove(activity)) return;
                top = Stack.LastOrDefault();
            }
            activity.Destroy();
            Print("[device] finished " + activity.GetType().Name);
            if (!wasTop) return;
            if (top != null) top.Resume(); else Print("[device] no activity left");
        }

        /// <summary>The back key: the current activity's OnBackPressed on the loop.</summary>
        public static void PressBack() => Post(() => CurrentActivity?.OnBackPressed());

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            lock (Gate) PermissionRequests.Add(permissions);
            Print("[device] permission request: " + string.Join(", ", permissions));
            Post(() =>
            {
                var grants = permissions.Select(p => PermissionAnswer(p) ? Permission.Granted : Permission.Denied).ToArray();
                lock (Gate)
                    for (var i = 0; i < permissions.Length; i++)
                        if (grants[i] == Permission.Granted) GrantedPermissions.Add(permissions[i]); else GrantedPermissions.Remove(permissions[i]);
                activity.OnRequestPermissionsResult(requestCode, permissions, grants);
            });
        }

        private sealed class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => StandIn.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (OnMainThread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                StandIn.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
