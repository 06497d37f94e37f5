/*
 * Base class that owns one dedicated thread and runs queued actions on it in order. Add enqueues
 * an action and signals an auto-reset event, while the thread loop empties the queue and then
 * waits for the next signal. Init runs on that thread before the loop and Cleanup after it. The
 * lifecycle is construct, Start once, Stop, Join, Dispose, and Start after Stop throws.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using NLog;

namespace FileWatcher
{
    public abstract class LifetimeThread : IDisposable
    {
        protected abstract Logger Log { get; }

        /// <summary>
        /// Dispose uses this to avoid joining the worker from the worker itself, which would wait
        /// forever.
        /// </summary>
        public bool IsCallingThread => ReferenceEquals(Thread.CurrentThread, executionThread);

        private readonly AutoResetEvent waitEvent = new AutoResetEvent(false);

        private readonly Thread executionThread;

        private bool running = true;

        private readonly ConcurrentQueue<Action> tasks =
            new ConcurrentQueue<Action>();


        protected LifetimeThread()
        {
            executionThread = new Thread(ThreadLoop);
        }

        /// <summary>
        /// The finalizer passes false, so Dispose(bool) neither stops the thread nor disposes the
        /// event on the finalizer thread.
        /// </summary>
        ~LifetimeThread()
        {
            Dispose(false);
        }

        public void Start()
        {
            if (running)
            {
                // Thread.Start throws ThreadStateException if this is called a second time while
                // still running.
                executionThread.Start();
            }
            else
            {
                Log.Error("LifetimeThread.Start is called on already stopped thread, this is not allowed and this is a bug.");
                throw new InvalidOperationException("LifetimeThread object has already been stopped, its restart is not allowed.");
            }
        }

        public void Stop()
        {
            if (running)
            {
                running = false;
                // The signal wakes a waiting loop so it sees running as false and exits, even when
                // the queue is empty.
                waitEvent.Set();
            }
        }

        public void Join()
        {
            executionThread.Join();
        }

        protected void Add(Action action)
        {
            // The queue allows callers on any thread. An action added after the loop has ended
            // stays queued and never runs.
            tasks.Enqueue(action);
            waitEvent.Set();
        }

        protected virtual void Init()
        {
        }

        protected virtual void Cleanup()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // On the worker thread itself only Stop is possible, since Join here would block
                // the thread on its own end.
                if (IsCallingThread)
                {
                    Log.Error("LifetimeThread.Dispose was called from withing the thread, this is a bug. Thread will be stopped after disposal.");
                    Stop(); 
                }
                else if (executionThread.IsAlive)
                {
                    Log.Warn(@"LifetimeThread.Dispose was called while thread was still running. This may indicate a bug in the outer code. 
                           Consider calling Stop() and Join() before Disposal.");
                    // Stop followed by Join ensures the loop and Cleanup have finished before the
                    // event is disposed.
                    Stop();
                    Join();
                }
                // The event is disposed even when called from its own thread. That thread has been
                // stopped above, so its loop ends without waiting on the event again.
                waitEvent?.Dispose();
            }
        }

        private void ThreadLoop()
        {
            // Init and Cleanup run on the worker thread, not on the thread that called Start.
            Init();
            while (running)
            {
                HandleQueue();
                // Each pass empties the queue before waiting, so items added while the queue is
                // being handled are not lost. A stopped loop does not wait, as the event may
                // already be disposed.
                if (running)
                {
                    waitEvent.WaitOne();
                }
            }
            Cleanup();
        }

        private void HandleQueue()
        {
            Action toHandle;
            while (tasks.TryDequeue(out toHandle))
            {
                try
                {
                    // Exceptions are logged and swallowed so one failing action does not end the
                    // thread or skip the rest of the queue.
                    toHandle();
                }
                catch (Exception e)
                {
                    Log.ErrorException("Uncaught exception occured in LifetimeThread task", e);
                }
            }
        }
    }
}
