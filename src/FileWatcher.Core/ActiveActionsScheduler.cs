using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace FileWatcher
{
    /// <summary>
    /// Argument provided to <see cref="Watcher.Error"/> event
    /// </summary>
    public class WatcherErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Watcher ID
        /// </summary>
        public WatcherID Id { get; private set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Initializes <see cref="WatcherErrorEventArgs"/> object.
        /// </summary>
        /// <param name="id">Watcher ID</param>
        public WatcherErrorEventArgs(WatcherID id, string message)
        {
            Id = id;
            ErrorMessage = message;
        }
    }

    /// <summary>
    /// Pairs a running task with a text description, captured when it is scheduled, so Stop() can
    /// log which action was cancelled.
    /// </summary>
    internal class ActiveActionEntry
    {
        public Task Task { get; private set; }

        public string Description { get; private set; }

        public ActiveActionEntry(IWatcherAction action, string path, Task task)
        {
            Task = task;
            Description = action.Describe(path);
        }
    }

    /// <summary>
    /// Runs each watcher action on the thread pool after the configured delay and retries temporary
    /// failures up to Config.MaxReschedulingCount times. A finished task's entry leaves the list,
    /// so Stop() walks only the tasks that are still running.
    /// </summary>
    internal class ActiveActionsScheduler : IDisposable
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Appended from Schedule and emptied by Stop(), which may run on different threads, so
        /// it is only touched under its own lock.
        /// </summary>
        private readonly LinkedList<ActiveActionEntry> activeActions = 
            new LinkedList<ActiveActionEntry>();

        private readonly CancellationTokenSource cancellator = new CancellationTokenSource(); 

        private bool running = true;

        public SchedulerConfig Config { get; set; } 
        
        /// <summary>
        /// Fired on watcher action error
        /// </summary>
        public event EventHandler<WatcherErrorEventArgs> Error;


        public ActiveActionsScheduler()
        {
            Config = SchedulerConfig.DefaultConfig;
        }


        public void Stop()
        {
            if (!running)
            {
                return;
            }
            LinkedListNode<ActiveActionEntry> i;
            lock (activeActions)
            {
                running = false;
                i = activeActions.First;
            }

            // Cancel() must come before the waits below. When ShutdownDelayRequired is false the
            // token is never cancelled, and each Wait() then blocks until its task ends.
            Cancel();

            while (i != null)
            {
                ActiveActionEntry entry = i.Value;

                try
                {
                    // The task ends once Act() has run or its delay has been cancelled. A retry
                    // it scheduled is appended to the list first, so the walk reaches it too.
                    entry.Task.Wait();
                }
                catch (AggregateException e) when (e.InnerException is TaskCanceledException)
                {
                    Log.WarnException(string.Format(CultureInfo.InvariantCulture, "Task {0} has been cancelled on Stop()", entry.Description), e);
                }

                // The next node is read before Remove(i), because removing a node clears its Next
                // link.
                lock (activeActions)
                {
                    var j = i.Next;
                    activeActions.Remove(i);
                    i = j;
                }
            }
        }


        public void Schedule(IWatcherAction action, string path, WatcherID id)
        {
            if (!running)
            {
                Log.Warn("ActiveActionsScheduler.Schedule is called on stopped schedule, this is a bug.");
                return;
            }

            // A new state for every path, so the retry budget counts per file event and is not
            // shared.
            var state = new ActiveActionState(Config.MaxReschedulingCount);
            Schedule(action, path, id, state);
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
                Stop();
                cancellator.Dispose();
            }
        }


        private bool Reschedule(IWatcherAction action, string path, WatcherID id, ActiveActionState state)
        {
            if (!state.CanReschedule())
            {
                return false;
            }

            // A retry reuses the same state object, so the attempts counted by Scheduled() add up
            // across retries.
            Schedule(action, path, id, state);
            return true;
        }


        private void Schedule(IWatcherAction action, string path, WatcherID id, ActiveActionState state)
        {
            var task = TaskAction(action, path, id, state);

            // Counted at scheduling time. With MaxReschedulingCount 3, the first run sets the
            // count to 1, and retries are allowed while the count is below 3, which gives 3 runs
            // in total.
            state.Scheduled();

            var result = Task.Factory.StartNew(task, cancellator.Token).Unwrap();
            var entry = new ActiveActionEntry(action, path, result);
            lock (activeActions)
            {
                var node = activeActions.AddLast(entry);
                // Until Stop() takes the list over, a finished task removes its own entry.
                result.ContinueWith(done => { lock (activeActions) { if (running) activeActions.Remove(node); } });
            }
        }


        private Func<Task> TaskAction(IWatcherAction action, string path, WatcherID id, ActiveActionState state)
        {
            async Task RunAfterDelay()
            {
                // Config is a struct, so this copy keeps the delay fixed even if Config is
                // replaced while the task is waiting. Stop() may cancel the delay.
                var delay = Config;
                await Task.Delay(delay.TimeoutMillis, cancellator.Token);

                try
                {
                    action.Act(path);
                }
                catch (WatcherActionException e)
                {
                    // Only a TemporaryFailure with retry budget left is rescheduled. Any other
                    // WatcherActionException, or running out of retries, raises Error. Exceptions
                    // of other types fault the task and are not caught here.
                    if (e.State != WatcherActionState.TemporaryFailure || !Reschedule(action, path, id, state))
                    {
                        OnError(id, e.Message);
                    }
                }
            }
            return RunAfterDelay;
        }


        private void OnError(WatcherID id, string message)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null dereference.
            var handler = Error;
            handler?.Invoke(this, new WatcherErrorEventArgs(id, message));
        }


        private void Cancel()
        {
            var config = Config;
            if (config.ShutdownDelayRequired)
            {
                // The cancellation fires after ShutdownTimeoutMillis, so tasks still waiting on
                // their delay get that long before they are cancelled.
                cancellator.CancelAfter(config.ShutdownTimeoutMillis);
            }
        }
    }
}
