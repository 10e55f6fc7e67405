// Stand-in for the main thread's Looper and MessageQueue (Android.OS): one thread runs the posted
// work and the delayed work (timers) in due-time order, as the phone's UI thread does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    internal sealed class MainThread
    {
        private sealed class Item
        {
            public long Due;
            public long Sequence;
            public Action Action;
            public bool HoldsSettle;
        }

        private readonly object gate = new object();
        private readonly List<Item> items = new List<Item>();
        private readonly Stopwatch clock = Stopwatch.StartNew();
        private readonly Thread thread;
        private long sequence;
        private long lastWorkEnd;
        private bool running;

        private MainThread()
        {
            thread = new Thread(Loop);
            thread.Name = "main";
            thread.IsBackground = true;
        }

        /// <summary>
        /// The process's main thread, started by the launcher before the activity is created.
        /// </summary>
        internal static MainThread Current { get; private set; }

        /// <summary>
        /// Runs after every piece of work on the main thread, the way a layout pass follows the
        /// work on a phone; the platform uses it to present what the work changed.
        /// </summary>
        internal Action AfterWork { get; set; }

        internal bool IsCurrentThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        internal static MainThread Start()
        {
            var mainThread = new MainThread();
            Current = mainThread;
            mainThread.thread.Start();
            return mainThread;
        }

        internal void Post(Action action)
        {
            PostDelayed(action, TimeSpan.Zero, false);
        }

        /// <summary>
        /// Queues the action to run after the delay. holdsSettle marks work that someone is waiting
        /// for (a timer's first tick, an animation frame), so the launcher's settle waits for it
        /// when it is due soon.
        /// </summary>
        internal void PostDelayed(Action action, TimeSpan delay, bool holdsSettle)
        {
            lock (gate)
            {
                var item = new Item
                {
                    Due = clock.ElapsedMilliseconds + (long)Math.Max(0, delay.TotalMilliseconds),
                    Sequence = sequence++,
                    Action = action,
                    HoldsSettle = holdsSettle
                };
                var index = items.Count;
                while (index > 0 && items[index - 1].Due > item.Due)
                {
                    index--;
                }
                items.Insert(index, item);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Runs the action on the main thread and waits for it; on the main thread it runs at once.
        /// </summary>
        internal void Invoke(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }

            using (var done = new ManualResetEventSlim(false))
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        /// <summary>
        /// True when no work is running or due, nothing that holds the settle is due within
        /// horizonMs, and the thread has been idle for quietMs.
        /// </summary>
        internal bool IsSettled(long quietMs, long horizonMs)
        {
            lock (gate)
            {
                if (running)
                {
                    return false;
                }

                var now = clock.ElapsedMilliseconds;
                foreach (var item in items)
                {
                    if (item.Due <= now || (item.HoldsSettle && item.Due <= now + horizonMs))
                    {
                        return false;
                    }
                }
                return now - lastWorkEnd >= quietMs;
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext(this));
            while (true)
            {
                Item next;
                lock (gate)
                {
                    while (true)
                    {
                        var now = clock.ElapsedMilliseconds;
                        if (items.Count > 0 && items[0].Due <= now)
                        {
                            next = items[0];
                            items.RemoveAt(0);
                            running = true;
                            break;
                        }
                        var wait = items.Count == 0 ? Timeout.Infinite : (int)Math.Max(1, items[0].Due - now);
                        Monitor.Wait(gate, wait);
                    }
                }

                Run(next.Action);
                Run(AfterWork);

                lock (gate)
                {
                    running = false;
                    lastWorkEnd = clock.ElapsedMilliseconds;
                }
            }
        }

        /// <summary>
        /// An exception escaping main-thread work would end the app on a phone; here it is printed
        /// as one line (and in full on stderr) and the thread goes on.
        /// </summary>
        private static void Run(Action action)
        {
            if (action == null)
            {
                return;
            }

            try
            {
                action();
            }
            catch (Exception ex)
            {
                PrintCrash(ex);
            }
        }

        /// <summary>
        /// One line: the exception the app threw (unwrapped from reflection and task wrappers).
        /// </summary>
        internal static void PrintCrash(Exception ex)
        {
            var cause = ex;
            while ((cause is System.Reflection.TargetInvocationException || cause is AggregateException) && cause.InnerException != null)
            {
                cause = cause.InnerException;
            }
            Console.WriteLine("[crash] " + cause.GetType().FullName + ": " + cause.Message);
            Console.Error.WriteLine(ex.ToString());
        }
    }

    /// <summary>
    /// Makes await continuations started on the main thread come back to it.
    /// </summary>
    internal sealed class MainThreadSynchronizationContext : SynchronizationContext
    {
        private readonly MainThread mainThread;

        internal MainThreadSynchronizationContext(MainThread mainThread)
        {
            this.mainThread = mainThread;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            mainThread.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            mainThread.Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
