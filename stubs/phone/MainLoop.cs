// Stand-in for the phone's main thread: a queue of work run on one thread, with a
// SynchronizationContext so that awaits come back to it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace TelescopePhone
{
    class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread = Thread.CurrentThread;

        public bool OnMainThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnMainThread) d(state);
            else
            {
                using var done = new ManualResetEventSlim();
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public void Post(Action action) => queue.Add(action);

        /// <summary>Runs posted work until none has come for <paramref name="idleMs"/> milliseconds.</summary>
        public void RunUntilIdle(int idleMs, Action afterEach)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                var idle = Stopwatch.StartNew();
                while (idle.ElapsedMilliseconds < idleMs)
                {
                    if (!queue.TryTake(out var action, (int)Math.Max(1, idleMs - idle.ElapsedMilliseconds)))
                        continue;
                    try { action(); }
                    catch (Exception e) { Console.WriteLine("exception: " + e); }
                    afterEach();
                    idle.Restart();
                }
            }
            finally { SetSynchronizationContext(previous); }
        }

        /// <summary>Runs one piece of work on the main thread, then the work it leaves behind.</summary>
        public void Run(Action action, int idleMs, Action afterEach)
        {
            Post(action);
            RunUntilIdle(idleMs, afterEach);
        }
    }
}
