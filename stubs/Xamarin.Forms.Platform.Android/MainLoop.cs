// Stand-in for Android's main looper as Forms sees it (part of the Xamarin.Forms.Platform.Android stand-in):
// the device's one main loop (Android.App.StandIn), run by whoever owns it (a test or the device program).
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class MainLoop
    {
        public static MainLoop Current { get; } = new MainLoop();

        MainLoop() { }

        /// <summary>Continuations of awaits started inside loop actions come back to the loop through this.</summary>
        public SynchronizationContext SynchronizationContext => StandIn.SynchronizationContext;

        /// <summary>Printed and kept: what the loop's actions threw (the loop goes on, as a device would not).</summary>
        public List<Exception> Errors => StandIn.Crashes;

        public void Post(Action action) => StandIn.Post(action);

        /// <summary>Runs <paramref name="tick"/> every interval while it answers true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> tick)
        {
            var millis = (long)interval.TotalMilliseconds;
            void Tick() { if (tick()) StandIn.PostDelayed(Tick, millis); }
            StandIn.PostDelayed(Tick, millis);
        }

        public void PostDelayed(TimeSpan delay, Action action) => StandIn.PostDelayed(action, (long)delay.TotalMilliseconds);

        /// <summary>Drops what is queued and every timer, with the rest of the device's state (between tests).</summary>
        public void Clear() => StandIn.Reset();

        /// <summary>Runs the posted actions and due timers (also those they post) until none is left; returns how many ran.</summary>
        public int RunPending() => StandIn.RunPending();

        /// <summary>Runs the loop until <paramref name="condition"/> holds (true) or the timeout passes (false).</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
            => StandIn.RunUntil(condition, timeout == Timeout.InfiniteTimeSpan ? TimeSpan.FromDays(365) : timeout);
    }
}
