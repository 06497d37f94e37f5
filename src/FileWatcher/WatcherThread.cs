/*
 * Owns a Watcher and exposes add, remove, pause and continue as actions passed to the inherited
 * Add of LifetimeThread. Each of these changes is followed by saving the watcher's current
 * configuration through ConfigurationManager. Events raised by the watcher, and the add callback,
 * are re-raised through the dispatcher given at construction, so UI subscribers run on that
 * dispatcher's thread. Init loads the saved configuration and starts watching, and Cleanup stops
 * the watcher before the base cleanup.
 */
using System;
using System.Windows.Threading;
using NLog;

namespace FileWatcher
{
    class WatcherThread : LifetimeThread
    {
        static private Logger log = LogManager.GetCurrentClassLogger();


        public event EventHandler<WatcherErrorEventArgs>  Error;
        public event EventHandler<AddedEventArgs>         Added;
        public event EventHandler<RemovedEventArgs>       Removed;
        public event EventHandler<StateChangedEventArgs>  StateChanged;

        public SchedulerConfig SchedulerConfiguration
        {
            // Falls back to the default configuration only when no watcher exists; the setter
            // ignores the value in that case.
            get { return (watcher == null ? SchedulerConfig.DefaultConfig : watcher.SchedulerConfig); }
            set
            {
                if (watcher != null)
                {
                    watcher.SchedulerConfig = value;
                    // The new setting is assigned immediately, but it is persisted later through a
                    // save action passed to Add.
                    ScheduleConfigurationUpdate();
                }
            }
        }

        private Watcher     watcher     = null;
        private Dispatcher  dispatcher  = null;


        public WatcherThread(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;

            watcher = new Watcher();
            watcher.Error        += OnError;
            watcher.Added        += OnAdded;
            watcher.Removed      += OnRemoved;
            watcher.StateChanged += OnStateChanged;
        }

        /// <summary>
        /// Reports the outcome through the callback on the dispatcher: the new id and true on
        /// success, or WatcherID.Invalid, false and the exception message on a WatcherException.
        /// </summary>
        public void Add(ConfigWatcherEntry config, Action<WatcherID, bool, string> callback)
        {
            Action action = () =>
            {
                // Exceptions other than WatcherException are logged and rethrown without calling
                // the callback.
                try
                {
                    var id = watcher.Add(config);
                    // Dispatcher.Invoke blocks until the callback has run, and the configuration
                    // is saved only after the caller has been told of success.
                    dispatcher.Invoke(callback, id, true, "");
                    SaveConfiguration();
                }
                catch (WatcherException  e)  {  dispatcher.Invoke(callback, WatcherID.Invalid, false, e.Message);  log.WarnException("A WatcherException occured in Adding action", e);  }
                catch (Exception         e)  {                                                                       log.ErrorException(     "An unknown exception occured in Adding action", e);    throw;  }
            };

            Add(action);
        }

        public void Remove(WatcherID id)
        {
            Action action = () =>
            {
                try
                {
                    // As in Pause and Continue, a failing call skips the save, and the exception
                    // is logged through the Log property and rethrown.
                    watcher.Remove(id);

                    SaveConfiguration();
                }
                catch (Exception  e)  {  Log.ErrorException("Unhandled exception caught in Remove action", e);    throw;   }
            };

            Add(action);
        }

        public void Pause(WatcherID id)
        {
            Action action = () =>
            {
                try
                {
                    watcher.Pause(id);

                    SaveConfiguration();
                }
                catch (Exception  e)  {  Log.ErrorException("Unhandled exception caught in Pause action", e);    throw;   }
            };

            Add(action);
        }

        public void Continue(WatcherID id)
        {
            Action action = () =>
            {
                try
                {
                    watcher.Continue(id);

                    SaveConfiguration();
                }
                catch (Exception  e)  {  Log.ErrorException("Unhandled exception caught in Continue action", e);    throw;   }
            };

            Add(action);
        }


        /// <summary>
        /// Supplies this class's logger to the base class.
        /// </summary>
        protected override Logger Log  {  get  {  return log;  }  }

        protected override void Init()
        {
            // The configuration is applied before Watch so watching starts with the saved entries.
            var config = ConfigurationManager.Load();
            watcher.UpdateConfiguration(config);

            watcher.Watch();

            // Base initialization runs only after the watcher has started.
            base.Init();
        }

        protected override void Cleanup()
        {
            if (watcher != null)  watcher.Stop();

            base.Cleanup();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Free managed resources
                if (watcher != null)  watcher.Dispose();

                watcher.Error        -= OnError;
                watcher.Added        -= OnAdded;
                watcher.Removed      -= OnRemoved;
                watcher.StateChanged -= OnStateChanged;
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// These four handlers forward watcher events to subscribers on the dispatcher thread; each
        /// copies its handler first so the null check and the call use the same delegate.
        /// </summary>
        private void OnError(object sender, WatcherErrorEventArgs e)
        {
            var handler = Error;
            if (handler != null)
                dispatcher.Invoke(handler, sender, e);
        }

        private void OnAdded(object sender, AddedEventArgs e)
        {
            var handler = Added;
            if (handler != null)
                dispatcher.Invoke(handler, sender, e);
        }

        private void OnRemoved(object sender, RemovedEventArgs e)
        {
            var handler = Removed;
            if (handler != null)
                dispatcher.Invoke(handler, sender, e);
        }

        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            var handler = StateChanged;
            if (handler != null)
                dispatcher.Invoke(handler, sender, e);
        }


        private void SaveConfiguration()
        {
            // Takes a snapshot of the watcher's full current configuration and passes it to
            // ConfigurationManager.Save.
            var cfg = watcher.ExtractConfiguration();
            ConfigurationManager.Save(cfg);
        }
        
        private void ScheduleConfigurationUpdate()
        {
            // Used after a scheduler setting change; a failed save is logged and rethrown.
            Action action = () =>
            {
                try  {  SaveConfiguration();  }
                catch (Exception  e)  {  Log.ErrorException(     "Unhandled exception caught in configuration saving scheduler", e);         throw;   }
            };

            Add(action);
        }
    }
}
