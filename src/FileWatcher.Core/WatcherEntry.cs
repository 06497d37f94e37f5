namespace FileWatcher
{
#region InternalUsings

using FileWatcher.Properties;

#endregion InternalUsings

#region Usings

using NLog;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

#endregion Usings

    /// <summary>
    /// FileSystemWatcher entry
    /// </summary>
    /// <remarks>
    /// Provides common logic for watching one specified directory
    /// </remarks>
    internal sealed class WatcherEntry : IDisposable
    {
        const NotifyFilters DefaultWatcherFilters =
            NotifyFilters.FileName | NotifyFilters.DirectoryName |
            NotifyFilters.LastWrite | NotifyFilters.LastAccess;

        /// <summary>
        /// Get target of watching
        /// </summary>
        public string Target
        {
            get;
            private set;
        }

        /// <summary>
        /// Get filter of this watcher
        /// </summary>
        public string Filter
        {
            get;
            private set;
        }

        /// <summary>
        /// ID of this watcher entry
        /// </summary>
        public WatcherID ID
        {
            get
            {
                return id;
            }
            set
            {
                // Assigning WatcherID.Invalid is ignored, so an ID once set can never be reset to
                // invalid by this setter.
                if (!WatcherID.Invalid.Equals(value))
                {
                    id = value;
                }
            }
        }

        /// <summary>
        /// Whether or not this entry is paused
        /// </summary>
        public bool Paused
        {
            get { return isPaused; }
        }

        /// <summary>
        /// Constructs watcher entry from config
        /// </summary>
        /// <param name="config">Entry configuration</param>
        /// <param name="scheduler">Scheduler that will handle scheduling
        /// logic inside this watcher entry</param>
        public WatcherEntry(ConfigWatcherEntry config,
            ActiveActionsScheduler scheduler)
        {
            Target = config.Target;
            Filter = config.Filter;
            var actionConfigs = config.Actions;

            // empty string is no directory indeed
            if (String.IsNullOrWhiteSpace(Target) ||
                String.IsNullOrWhiteSpace(Filter) ||
                !Directory.Exists(Target))
            {
                throw new WatcherException(
                    String.Format(CultureInfo.CurrentCulture, "{0}: {1}{2}{3}",
                        Resources.ConfigInvalidTarget, Target,
                        Path.PathSeparator, Filter));
            }

            // just to be safe to not create no job object
            if (actionConfigs.Count() == 0)
            {
                throw new WatcherException(
                    String.Format(CultureInfo.CurrentCulture, "{0}: {1}{2}{3}",
                        Resources.ConfigNoActions, Target,
                        Path.PathSeparator, Filter));
            }

            this.scheduler = scheduler;
            isPaused = config.Paused;
            // The watcher must exist before the actions. An action that fails here throws out of
            // the constructor, so the FileSystemWatcher already created is disposed first.
            Initialize();
            try
            {
                InitializeActions(actionConfigs);
            }
            catch
            {
                watcher.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Start watching
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If <see cref="FileSystemWatcher.EnableRaisingEvents"/> cannot be
        /// set to <c>true</c>
        /// </exception>
        public void Start()
        {
            AddCallbacks();
            // A paused entry gets its callbacks back but stays silent until Continue, so a pause
            // survives Stop followed by Start.
            if (!isPaused)
            {
                watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Stop watching and disable raising events
        /// </summary>
        public void Stop()
        {
            // Events are disabled before the handlers are detached, so no event arrives for a
            // half-removed handler set.
            watcher.EnableRaisingEvents = false;
            RemoveCallbacks();
        }

        /// <summary>
        /// Pause watcher, remove only underlying FileSystemWatcher events
        /// raising
        /// </summary>
        public void Pause()
        {
            // Pausing needs the callbacks to be attached, that is, the entry must be started. The
            // pause flag is kept only while running.
            if (!callbacksSet)
            {
                throw new WatcherException(string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", Resources.CallbacksNotSetOnPause,
                            Resources.ProbablyABug));
            }
            watcher.EnableRaisingEvents = false;
            isPaused = true;
        }

        /// <summary>
        /// Continue watching, set underlying FileSystemWatcher events
        /// raising
        /// </summary>
        public void Continue()
        {
            if (!callbacksSet)
            {
                throw new WatcherException(string.Format(CultureInfo.CurrentCulture,
                        "{0} ({1})", Resources.CallbacksNotSetOnContinue,
                            Resources.ProbablyABug));
            }
            watcher.EnableRaisingEvents = true;
            isPaused = false;
        }

        /// <summary>
        /// Dispose this watcher entry
        /// </summary>
        public void Dispose()
        {
            Stop();
            // Stop runs first, so callbacks are detached even if the entry was never started.
            // Removing a handler that is not attached does nothing.
            watcher.Dispose();
        }

        /// <summary>
        /// Extract configuration for this watcher entry
        /// </summary>
        /// <returns>Watcher entry current configuration</returns>
        public ConfigWatcherEntry ExtractConfiguration()
        {
            var config = new ConfigWatcherEntry(Target, Filter);
            // The pause state is saved so a reloaded configuration can bring the entry back
            // paused.
            config.Paused = Paused;

            foreach (var action in actions)
            {
                config.Actions.Add(action.ExtractConfiguration());
            }
            return config;
        }

        #region Privates

        #region Static

        /// <summary>
        /// Logger of this class
        /// </summary>
        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion Static

        #region Fields

        WatcherID id;

        List<IWatcherAction> actions = new List<IWatcherAction>();

        ActiveActionsScheduler scheduler;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Initialize actions from configuration
        /// </summary>
        /// <param name="actionsConfig">Config of actions</param>
        void InitializeActions(IEnumerable<ConfigActionEntry> actionsConfig)
        {
            foreach (var actionConfig in actionsConfig)
            {
                var action = CreateAction(actionConfig);
                action.Check();

                // An action whose output lands in the watched directory under the same filter
                // would trigger itself again, so it is refused.
                if (action.Affects(Target, Filter))
                {
                    throw new WatcherException(
                    String.Format(CultureInfo.CurrentCulture, "{0}: {1}{2}{3}",
                        Resources.ConfigActionAffectsWatchedDir, Target,
                        Path.PathSeparator, Filter));
                }

                actions.Add(action);
            }
        }

        /// <summary>
        /// Set callbacks to watching file system
        /// </summary>
        void AddCallbacks()
        {
            watcher.Error += OnError;
            watcher.Created += OnEvent;
            watcher.Changed += OnEvent;
            watcher.Renamed += OnRename;

            callbacksSet = true;
        }

        /// <summary>
        /// Remove callbacks from watching file system.
        /// </summary>
        void RemoveCallbacks()
        {
            // The flag is cleared first, so a Pause or Continue during teardown fails instead of
            // touching a watcher that is being detached.
            callbacksSet = false;
            watcher.Created -= OnEvent;
            watcher.Changed -= OnEvent;
            watcher.Renamed -= OnRename;
            watcher.Error -= OnError;
        }

        /// <summary>
        /// Create action by its configuration
        /// </summary>
        /// <param name="config">Action entry config</param>
        /// <returns>
        /// Action that is specified by configuration
        /// </returns>
        /// <exception cref="WatcherException">
        /// If action specified by configuration is invalid
        /// </exception>
        IWatcherAction CreateAction(ConfigActionEntry config)
        {
            switch (config.Action)
            {
                case ConfigActionEntry.ActionType.Copy:
                    // no worries config.Data is null-checked beforehand
                    return new CopyAction(config.Data);

                case ConfigActionEntry.ActionType.Move:
                    return new MoveAction(config.Data);

                default:
                    throw new WatcherException(
                    String.Format(CultureInfo.CurrentCulture, "{0}: {1}{2}{3}:{4}",
                        Resources.ConfigInvalidAction, Target,
                        Path.PathSeparator, Filter, config.Action));
            }
        }

        /// <summary>
        /// Initialize underlying watching objects
        /// </summary>
        void Initialize()
        {
            watcher = new FileSystemWatcher(Target, Filter);
            watcher.NotifyFilter = DefaultWatcherFilters;
            // Only the top-level directory is watched. Files in subfolders never trigger actions.
            watcher.IncludeSubdirectories = false;
        }

        FileSystemWatcher watcher;

        bool callbacksSet;

        void PerformActions(string path)
        {
            foreach (var action in actions)
            {
                try
                {
                    // Each action is scheduled on its own. A WatcherException for one is logged,
                    // and the rest still run.
                    scheduler.Schedule(action, path, ID);
                }
                catch (WatcherException e)
                {
                    Logger.Error(e.Message);
                }
            }
        }

        bool isPaused;

        #endregion Methods

        #region Callbacks

        /// <summary>
        /// Callback on watching directory with
        /// watched item was changed in any way
        /// </summary>
        /// <param name="source">Callback sender</param>
        /// <param name="args">Callback arguments</param>
        void OnEvent(object source, FileSystemEventArgs args)
        {
            switch (args.ChangeType)
            {
                case WatcherChangeTypes.Created:
                case WatcherChangeTypes.Changed:
                    PerformActions(args.FullPath);
                    break;

                /* FileSystemWatcher behavior is questionable. On renaming
                 * it should raise ONLY renamed callback but can also raise
                 * changed event. (Which is correct since changed targets to
                 * directory itself). But in .NET 4.0 there was checking to
                 * not get multiple events on single operation.
                 * (under More notes section in link here)
                 * http://msdn.microsoft.com/en-us/library/ms143345(en-us).aspx
                 *
                 * The only documented case on .NET 4.0 when event is raised 2
                 * times is directory creation under NTFS when only created is 
                 * raised which is understandable and desired.
                 *
                 * But .NET behaviour got worse so it became not only 
                 * undocumented but unpredictable.
                 * http://connect.microsoft.com/VisualStudio/feedback/details/97201/
                 *
                 * So call visually similar behavior on .NET 4.5a or .NET 3.5 and
                 * get double events :(
                 * http://social.msdn.microsoft.com/Forums/en-US/netfx40/thread/23c3a695-ab08-49ea-b630-b5f0557a94ec
                 */
                case WatcherChangeTypes.Deleted:
                // Deleted and Renamed are ignored here. Renames are handled by OnRename, and a
                // deleted file has nothing left to copy or move.
                case WatcherChangeTypes.Renamed:
                    break;

                default:
                    Logger.Error(String.Format(CultureInfo.CurrentCulture, 
                        "{0} ({5}) {1}{2}{3}: {4}", 
                        Resources.FileSystemWatcherUnknownChangeType, 
                        Target, Path.PathSeparator, Filter, 
                        args.ChangeType, Resources.ProbablyABug));
                    break;
            }
        }

        /// <summary>
        /// Callback on watching directory with changed
        /// watched item since rename event was changed
        /// separatedly in some environments
        /// </summary>
        /// <param name="source">Callback sender</param>
        /// <param name="e">Callback arguments</param>
        void OnRename(object source, RenamedEventArgs e)
        {
            // The new name is checked against the filter again, since a rename event can report a
            // name that no longer matches the filter.
            if (FileSystemHelpers.MatchesFilter(e.Name, Filter))
            {
                PerformActions(e.FullPath);
            }
        }

        /// <summary>
        /// Callback on watching directory with
        /// FileSystemWatcher error occured
        /// </summary>
        /// <param name="source">Callback sender</param>
        /// <param name="args">Callback arguments</param>
        void OnError(object source, ErrorEventArgs args)
        {
            Logger.Error(String.Format(CultureInfo.CurrentCulture, 
                        "{0} {1}{2}{3}:\n{4}", 
                        Resources.FileSystemWatcherException, 
                        Target, Path.PathSeparator, Filter, 
                        args.GetException()));
        }

        #endregion Callbacks

        #endregion Privates
    }
}
