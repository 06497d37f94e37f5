namespace FileWatcher
{

#region InternalUsings

using FileWatcher.Properties;

#endregion InternalUsings

#region Usings

using System;
using System.Globalization;
using System.Linq;

#endregion Usings

    /// <summary>
    /// Watches directories and perform actions under filesystem related to
    /// files in directories
    /// </summary>
    /// <remarks>
    /// New actions can be added to selected <see cref="Watcher"/> that
    /// will perform specified <see cref="IWatcherAction"/>
    /// </remarks>
    public class Watcher : IDisposable
    {

        /// <summary>
        /// Event is rised if error is appeared in Watcher class
        /// </summary>
        public event EventHandler<WatcherErrorEventArgs> Error;

        /// <summary>
        /// Event if rised if entry is added to Watcher class
        /// </summary>
        public event EventHandler<AddedEventArgs> Added;

        /// <summary>
        /// Event is rised if entry is removed from Watcher class
        /// </summary>
        public event EventHandler<RemovedEventArgs> Removed;

        /// <summary>
        /// Event is rised if state of watcher entry is changed
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>
        /// Config of activities scheduling
        /// </summary>
        public SchedulerConfig SchedulerConfig
        {
            get
            {
                return scheduler.Config;
            }
            set
            {
                scheduler.Config = value;
            }
        }

        /// <summary>
        /// Creates new instance of Watcher class
        /// </summary>
        public Watcher()
        {
            scheduler = new ActiveActionsScheduler();
        }

        /// <summary>
        /// Start monitoring
        /// </summary>
        public void Watch()
        {
            scheduler.Error += OnError;
            StartAll();
        }

        /// <summary>
        /// Stop monitoring
        /// </summary>
        public bool Stop()
        {
            // Only a running watcher stops its entries and unsubscribes from scheduler errors, but
            // the scheduler is stopped on every call. The return value tells whether it was
            // running.
            var result = isRunning;
            if (result)
            {
                StopAll();
                scheduler.Error -= OnError;
            }
            scheduler.Stop();
            return result;
        }

        /// <summary>
        /// Add new watcher entry to this watcher
        /// </summary>
        /// <param name="entryConfig">Watcher entry config</param>
        /// <returns>Id of added entry</returns>
        /// <exception cref="WatcherException">
        /// Unable to create Watcher entry
        /// </exception>
        public WatcherID Add(ConfigWatcherEntry entryConfig)
        {
            // The entry is created and stored before Added is raised, so handlers never see an ID
            // that failed to build.
            var id = AddEntry(entryConfig);
            OnAdded(id, entryConfig);
            return id;
        }

        /// <summary>
        /// Pause entry with selected ID
        /// </summary>
        /// <param name="id">Id that is to be paused</param>
        public void Pause(WatcherID id)
        {
            try
            {
                var entry = watchers.Get(id);
                if (entry == null)
                {
                    // A missing ID is reported through the Error event rather than thrown, so
                    // callers of Pause never see a WatcherException.
                    throw new WatcherException(String.Format(CultureInfo.CurrentCulture, "{0} ({1})", Resources.WatcherEntryNotExistOnPause, Resources.ProbablyABug));
                }
                // Pause throws WatcherException when the entry's callbacks are not set. That
                // happens when the watcher was never started or was stopped, and it ends up as an
                // Error event with no StateChanged.
                entry.Pause();
                OnStateChanged(id, paused: true);
            }
            catch (WatcherException e)
            {
                OnError(id, e.Message);
            }
        }

        /// <summary>
        /// Continue entry with selected ID from pausing
        /// </summary>
        /// <param name="id">Id that is to be continued</param>
        public void Continue(WatcherID id)
        {
            try
            {
                var entry = watchers.Get(id);
                if (entry == null)
                {
                    throw new WatcherException(String.Format(CultureInfo.CurrentCulture, "{0} ({1})", Resources.WatcherEntryNotExistOnContinue, Resources.ProbablyABug));
                }
                // Continue throws under the same rule as Pause. StateChanged is raised only after
                // the entry has actually switched.
                entry.Continue();
                OnStateChanged(id, paused: false);
            }
            catch(WatcherException e)
            {
                OnError(id, e.Message);
            }
        }

        /// <summary>
        /// Remove entry from watcher
        /// </summary>
        /// <param name="id">Id of entry to be removed</param>
        public void Remove(WatcherID id)
        {
            WatcherEntry entry = null;
            try
            {
                entry = watchers.Get(id);
                if (entry == null)
                {
                    throw new WatcherException(
                        String.Format(CultureInfo.CurrentCulture, "{0} {1}",
                            Resources.WatcherEntryNotExistOnRemove, id));
                }
                // The entry is taken out of storage and Removed is raised before it is disposed.
                // Disposal happens only on the success path, because the error path returns early.
                watchers.Remove(id);
                OnRemoved(id);
            }
            catch (WatcherException e)
            {
                OnError(id, e.Message);
                return;
            }
            if (entry != null)
            {
                entry.Dispose();
            }
        }

        /// <summary>
        /// Update watcher configuration
        /// </summary>
        /// <remarks>
        /// Note that updating current watcher configuration is
        /// unsupported when watcher is running. So be sure to stop
        /// watching to update configuration.
        /// </remarks>
        /// <param name="config">
        /// Config to be updated to
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="config"/> is null
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown when configuration is tried to be update when watching is 
        /// running
        /// </exception>
        /// <exception cref="WatcherException">
        /// One of the configuration entries is incorrect
        /// specified
        /// </exception>
        public void UpdateConfiguration(Config config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            // Reconfiguring is refused while running. Entries added by CreateWatchers would
            // otherwise start in the middle of a batch.
            if (isRunning)
            {
                throw new InvalidOperationException("Updating configuration on running Watcher is not supported");
            }

            SchedulerConfig = config.SchedulerConfig;
            // Entries are added to the existing ones, not swapped in, so loading the same config
            // twice duplicates watches. The first bad entry throws and leaves the earlier ones in
            // place.
            CreateWatchers(config);
        }

        /// <summary>
        /// Extract this watchers watchers configuration
        /// </summary>
        /// <returns>This watchers watchers configuration</returns>
        public Config ExtractConfiguration()
        {
            var config = new Config();
            config.SchedulerConfig = SchedulerConfig;
            watchers.ExtractConfiguration(config.Watchers);
            return config;
        }

        #region IDisposable

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Prevent finalizer from calling if there's no unmanaged resources
            // However, it ain't no need to implement 
            // finalizer, so GC.SuppressFinalize is used
            // just in case when finalizer is implemented accidentally
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performes disposing logic of <see cref="Watcher"/> object
        /// </summary>
        /// <param name="disposing">
        /// Whether or not to dispose managed resources
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stop comes first so no filesystem callback reaches the scheduler while it is
                // being disposed. Entries are disposed last, and each one stops itself again.
                Stop();
                scheduler.Dispose();
                watchers.Foreach(e => e.Dispose());
            }
        }

        #endregion IDisposable

        #region privates

        #region Fields

        WatcherStorage watchers = new WatcherStorage();

        bool isRunning;

        ActiveActionsScheduler scheduler;

        #endregion Fields

        #region Methods

        #region Watchers handling

        /// <summary>
        /// Create watchers from configuration
        /// </summary>
        /// <param name="config">Configuration to be used</param>
        /// <exception cref="WatcherException">
        /// One of the configuration entries is incorrect
        /// specified
        /// </exception>
        void CreateWatchers(Config config)
        {
            // Each entry is added and announced in turn, so a WatcherException part way through
            // leaves the earlier entries added with their Added events already raised.
            foreach (var entry in config.Watchers)
            {
                var id = AddEntry(entry);
                OnAdded(id, entry);
            }
        }

        /// <summary>
        /// Adds new entry inside watchers storage
        /// </summary>
        /// <param name="entry">
        /// Configuration of entry that is to be added
        /// </param>
        /// <returns>ID of a newly added entry</returns>
        WatcherID AddEntry(ConfigWatcherEntry entry)
        {
            var added = false;
            // variable is declared beforehand because of assigning value
            // inside try section. With such behavior actual entry can be
            // disposed properly.
            WatcherEntry watcherEntry = null;
            try
            {
                // The WatcherEntry constructor validates the config and throws WatcherException,
                // so nothing has been stored yet if it fails.
                watcherEntry = new WatcherEntry(entry, scheduler);
                WatcherID key;
                try
                {
                    key = watchers.Add(watcherEntry);

                    // assigned only if no exception was thrown. Clean
                    added = true;
                }
                catch (ArgumentException e)
                {
                    // really should not happen, just to be safe
                    throw new WatcherException(
                        "This is kind of magic: IDs generator of " + 
                        "WatcherStorage has been broken somehow and " +                        
                        "caused duplicating key exception on IDictionary",
                        e);
                }

                // An entry added while running starts at once. When stopped, it waits for the next
                // StartAll.
                if (isRunning)
                {
                    watcherEntry.Start();
                }
                return key;
            }
            finally
            {
                // in case of exception so no WatcherEntry was added to
                // watchers dictionary and we cannot simply delete entry
                // without disposing it
                if (!added && watcherEntry != null)
                {
                    // The entry was built but never stored, so no one else holds it, and disposing
                    // it here releases its FileSystemWatcher.
                    watcherEntry.Dispose();
                }
            }
        }

        #endregion Watchers handling


        #region Watcher handling

        /// <summary>
        /// Start all entries in watcher
        /// </summary>
        void StartAll()
        {
            watchers.Foreach(e => e.Start());
            // The flag is set only after every entry started. If one Start throws, isRunning stays
            // false, so Stop will not stop the entries that did start.
            isRunning = true;
        }

        /// <summary>
        /// Stop all entries in watcher
        /// </summary>
        void StopAll()
        {
            watchers.Foreach(e => e.Stop());
            isRunning = false;
        }

        #endregion Watcher handling

        #endregion Methods

        #region Events

        /// <summary>
        /// On error callback
        /// </summary>
        /// <param name="sender">
        /// Sender of callback. For this class should be this watcher
        /// </param>
        /// <param name="e">Event arguments</param>
        void OnError(object sender, WatcherErrorEventArgs e)
        {
            // The delegate is copied to a local so an unsubscribe on another thread cannot null it
            // between the check and the call.
            var error = Error;
            if (error != null)
            {
                error(sender, e);
            }
        }

        /// <summary>
        /// Invokes Error event
        /// </summary>
        /// <param name="id">ID of watcher entry that raised error</param>
        /// <param name="message">Message of an error</param>
        void OnError(WatcherID id, string message)
        {
            OnError(this, new WatcherErrorEventArgs(id, message));
        }

        /// <summary>
        /// On added callback
        /// </summary>
        /// <param name="id">ID of added watcher</param>
        /// <param name="config">Config of proper watcher</param>
        void OnAdded(WatcherID id, ConfigWatcherEntry config)
        {
            var callback = Added;
            if (callback != null)
            {
                callback(this, new AddedEventArgs(id, config));
            }
        }

        /// <summary>
        /// On removed callback
        /// </summary>
        /// <param name="id">ID of removed watcher</param>
        void OnRemoved(WatcherID id)
        {
            var callback = Removed;
            if (callback != null)
            {
                callback(this, new RemovedEventArgs(id));
            }
        }

        /// <summary>
        /// And on-state-changed callback
        /// </summary>
        /// <param name="id">ID of watcher with changed state</param>
        /// <param name="paused">Whether or not watcher entry is paused</param>
        void OnStateChanged(WatcherID id, bool paused)
        {
            var callback = StateChanged;
            if (callback != null)
            {
                callback(this, new StateChangedEventArgs(id, paused));
            }
        }

        #endregion Events

        #endregion privates
    }
}
