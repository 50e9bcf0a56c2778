// Stand-in for Android's main looper (part of the Xamarin.Forms.Platform.Android stand-in):
// a queue of posted actions and timers, run by whoever owns the loop (a test or the device program).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class MainLoop
    {
        public static MainLoop Current { get; } = new MainLoop();

        readonly object _lock = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly List<(TimeSpan due, TimeSpan interval, Func<bool> tick)> _timers = new List<(TimeSpan, TimeSpan, Func<bool>)>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly SemaphoreSlim _signal = new SemaphoreSlim(0);
        readonly LoopContext _context;

        MainLoop() { _context = new LoopContext(this); }

        /// <summary>Continuations of awaits started inside loop actions come back to the loop through this.</summary>
        public SynchronizationContext SynchronizationContext => _context;

        /// <summary>Printed and kept: what the loop's actions threw (the loop goes on, as a device would not).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        public void Post(Action action)
        {
            lock (_lock) _queue.Enqueue(action);
            _signal.Release();
        }

        /// <summary>Runs <paramref name="tick"/> every interval while it answers true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> tick)
        {
            lock (_lock) _timers.Add((_clock.Elapsed + interval, interval, tick));
            _signal.Release();
        }

        public void PostDelayed(TimeSpan delay, Action action) => StartTimer(delay, () => { action(); return false; });

        /// <summary>Drops what is queued and every timer (between tests).</summary>
        public void Clear()
        {
            lock (_lock) { _queue.Clear(); _timers.Clear(); }
            Errors.Clear();
        }

        /// <summary>Runs the posted actions and due timers (also those they post) until none is left; returns how many ran.</summary>
        public int RunPending()
        {
            var count = 0;
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(_context);
            try
            {
                while (true)
                {
                    Action next = null;
                    lock (_lock)
                    {
                        if (_queue.Count > 0) next = _queue.Dequeue();
                        else
                        {
                            var i = _timers.FindIndex(t => t.due <= _clock.Elapsed);
                            if (i >= 0)
                            {
                                var t = _timers[i];
                                _timers.RemoveAt(i);
                                next = () => { if (t.tick()) lock (_lock) _timers.Add((_clock.Elapsed + t.interval, t.interval, t.tick)); };
                            }
                        }
                    }
                    if (next == null) return count;
                    count++;
                    try { next(); }
                    catch (Exception e) { Errors.Add(e); Console.WriteLine("main loop: " + e); }
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(old); }
        }

        /// <summary>Runs the loop until <paramref name="condition"/> holds (true) or the timeout passes (false).</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = timeout == Timeout.InfiniteTimeSpan ? TimeSpan.MaxValue : _clock.Elapsed + timeout;
            while (true)
            {
                RunPending();
                if (condition()) return true;
                var now = _clock.Elapsed;
                if (now >= end) return false;
                var wait = TimeSpan.FromMilliseconds(20); // also re-checks work finished on other threads
                lock (_lock)
                    foreach (var t in _timers) if (t.due - now < wait) wait = t.due - now;
                if (end - now < wait) wait = end - now;
                if (wait > TimeSpan.Zero) _signal.Wait(wait);
            }
        }

        /// <summary>Runs the loop for the given time (timers fall due meanwhile).</summary>
        public void RunFor(TimeSpan time) => RunUntil(() => false, time);

        sealed class LoopContext : SynchronizationContext
        {
            readonly MainLoop _loop;
            public LoopContext(MainLoop loop) { _loop = loop; }
            public override void Post(SendOrPostCallback d, object state) => _loop.Post(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
