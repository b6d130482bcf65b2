// Stands in for Android's main-thread Looper: a SynchronizationContext whose work (posts,
// Device.BeginInvokeOnMainThread, Device.StartTimer, await continuations) runs only when the
// device program pumps it, on the thread that called Forms.Init (the UI thread).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Xamarin.Forms.Platform.Android
{
    public class UiLoop : SynchronizationContext
    {
        readonly object _gate = new object();
        readonly Queue<Action> _ready = new Queue<Action>();
        readonly List<(long Due, Action Work)> _timers = new List<(long, Action)>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Thread _thread = Thread.CurrentThread;

        public bool IsUiThread => Thread.CurrentThread == _thread;

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsUiThread)
            {
                d(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Post(Action work)
        {
            lock (_gate)
            {
                _ready.Enqueue(work);
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>Runs work once delay has passed (Android's Handler.PostDelayed).</summary>
        public void PostDelayed(TimeSpan delay, Action work)
        {
            lock (_gate)
            {
                _timers.Add((_clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds, work));
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>
        /// Runs the UI thread's work until nothing has been run for <paramref name="quiet"/>
        /// (the app is idle), or until <paramref name="max"/> has passed. Returns false when it
        /// stopped at max with work still coming. An exception thrown by the work propagates, as
        /// it would crash the app on a device.
        /// </summary>
        public bool RunUntilIdle(TimeSpan quiet, TimeSpan max)
        {
            var start = _clock.ElapsedMilliseconds;
            var lastWork = start;
            while (true)
            {
                if (RunOne())
                    lastWork = _clock.ElapsedMilliseconds;

                var now = _clock.ElapsedMilliseconds;
                if (now - lastWork >= quiet.TotalMilliseconds)
                    return true;
                if (now - start >= max.TotalMilliseconds)
                    return false;
                Wait(Math.Min(lastWork + (long)quiet.TotalMilliseconds, start + (long)max.TotalMilliseconds) - now);
            }
        }

        public bool RunUntilIdle() => RunUntilIdle(TimeSpan.FromMilliseconds(500), TimeSpan.FromSeconds(15));

        /// <summary>Runs the UI thread's work for the given time.</summary>
        public void RunFor(TimeSpan time)
        {
            var end = _clock.ElapsedMilliseconds + (long)time.TotalMilliseconds;
            while (_clock.ElapsedMilliseconds < end)
                if (!RunOne())
                    Wait(end - _clock.ElapsedMilliseconds);
        }

        bool RunOne()
        {
            Action work = null;
            lock (_gate)
            {
                if (_ready.Count > 0)
                    work = _ready.Dequeue();
                else
                {
                    var now = _clock.ElapsedMilliseconds;
                    var next = -1;
                    for (var i = 0; i < _timers.Count; i++)
                        if (_timers[i].Due <= now && (next < 0 || _timers[i].Due < _timers[next].Due))
                            next = i;
                    if (next >= 0)
                    {
                        work = _timers[next].Work;
                        _timers.RemoveAt(next);
                    }
                }
            }

            if (work == null)
                return false;

            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                work();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
            return true;
        }

        void Wait(long milliseconds)
        {
            lock (_gate)
            {
                if (_ready.Count > 0)
                    return;
                var now = _clock.ElapsedMilliseconds;
                foreach (var timer in _timers)
                    milliseconds = Math.Min(milliseconds, timer.Due - now);
                if (milliseconds > 0)
                    Monitor.Wait(_gate, (int)Math.Min(milliseconds, int.MaxValue));
            }
        }
    }
}
