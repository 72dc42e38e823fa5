// Stand-in for Android.OS.Looper, Handler and Message: one main looper (the UI thread) with a timed message queue and a UI SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        internal sealed class Item
        {
            public long When;
            public long Seq;
            public Action Action;
            public object Token;
            public Handler Owner;
        }

        [ThreadStatic] static Looper current;
        static Looper main;
        readonly List<Item> queue = new List<Item>();
        readonly object gate = new object();
        long seq;
        internal int PendingOperations;
        internal long LastActivity = System.Environment.TickCount;
        /// <summary>Thread-pool threads running work the UI thread started (tasks, continuations, awaits, work items and what those start
        /// in turn): such work carries the UI thread's execution context, and so this mark. A thread of its own is left out: one started
        /// from the app may be the runtime's timer thread, which lives on.</summary>
        internal static int Background;
        static readonly AsyncLocal<Looper> origin = new AsyncLocal<Looper>(c =>
        {
            if (c.ThreadContextChanged && Thread.CurrentThread.IsThreadPoolThread && (c.CurrentValue != null) != running)
                Interlocked.Add(ref Background, (running = c.CurrentValue != null) ? 1 : -1);
        });
        [ThreadStatic] static bool running;

        Looper() { Thread = Thread.CurrentThread; }

        public Thread Thread { get; }
        public bool IsCurrentThread => Thread.CurrentThread == Thread;
        internal UiSynchronizationContext Context { get; private set; }

        /// <summary>The UI thread's looper; made on first use if the device did not prepare one.</summary>
        public static Looper MainLooper
        {
            get
            {
                if (main == null) PrepareMainLooper();
                return main;
            }
        }

        public static Looper MyLooper() => current;

        public static void Prepare()
        {
            if (current == null) current = new Looper();
        }

        /// <summary>Makes the calling thread the UI thread: its looper and its SynchronizationContext.</summary>
        public static void PrepareMainLooper()
        {
            lock (typeof(Looper))
            {
                if (main != null) return;
                Prepare();
                main = current;
                main.Context = new UiSynchronizationContext(main);
                origin.Value = main;
                SynchronizationContext.SetSynchronizationContext(main.Context);
            }
        }

        internal static long Now => DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

        internal void Enqueue(Action action, long delayMillis, Handler owner, object token)
        {
            lock (gate)
            {
                queue.Add(new Item { When = Now + Math.Max(0, delayMillis), Seq = seq++, Action = action, Owner = owner, Token = token });
                Monitor.PulseAll(gate);
            }
        }

        internal void Remove(Handler owner, object token)
        {
            lock (gate) queue.RemoveAll(i => i.Owner == owner && (token == null || Equals(i.Token, token)));
        }

        Item TakeDue()
        {
            lock (gate)
            {
                Item best = null;
                long now = Now;
                foreach (var i in queue)
                    if (i.When <= now && (best == null || i.When < best.When || (i.When == best.When && i.Seq < best.Seq))) best = i;
                if (best != null) queue.Remove(best);
                return best;
            }
        }

        /// <summary>Milliseconds until the next queued message (0 if one is due), or -1 when the queue is empty.</summary>
        internal long NextDelay()
        {
            lock (gate)
            {
                if (queue.Count == 0) return -1;
                long min = long.MaxValue;
                foreach (var i in queue) min = Math.Min(min, i.When);
                return Math.Max(0, min - Now);
            }
        }

        internal void Wait(int millis)
        {
            lock (gate)
            {
                long d = NextDelay();
                if (d == 0) return;
                Monitor.Wait(gate, d < 0 ? millis : (int)Math.Min(d, millis));
            }
        }

        internal void Wake()
        {
            lock (gate) Monitor.PulseAll(gate);
        }

        /// <summary>Runs one due message; false when none is due.</summary>
        internal bool RunOne()
        {
            var item = TakeDue();
            if (item == null) return false;
            LastActivity = System.Environment.TickCount;
            try { item.Action(); }
            catch (Exception e) { Android.App.DeviceState.ReportCrash(e); }
            LastActivity = System.Environment.TickCount;
            return true;
        }
    }

    /// <summary>Posts await continuations and Post calls to the main looper; counts async-void operations so the device knows when the app is idle.</summary>
    internal sealed class UiSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;
        public UiSynchronizationContext(Looper l) { looper = l; }

        public override void Post(SendOrPostCallback d, object state) => looper.Enqueue(() => d(state), 0, null, null);

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                looper.Enqueue(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, 0, null, null);
                done.Wait();
                if (error != null) throw error;
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref looper.PendingOperations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref looper.PendingOperations);
            looper.Wake();
        }
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public Handler Target { get; set; }
        public Bundle Data { get; set; } = new Bundle();
    }

    public class Handler : Java.Lang.Object
    {
        readonly Action<Message> callback;

        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }
        protected Handler(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { Looper = Looper.MainLooper; }

        public Looper Looper { get; }

        public bool Post(Action action) { Looper.Enqueue(action, 0, this, action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.Enqueue(action, delayMillis, this, action); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { Looper.Enqueue(r.Run, delayMillis, this, r); return true; }
        public void RemoveCallbacks(Action action) => Looper.Remove(this, action);
        public void RemoveCallbacks(Java.Lang.IRunnable r) => Looper.Remove(this, r);
    }
}
