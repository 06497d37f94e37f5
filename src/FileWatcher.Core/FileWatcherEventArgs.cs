using System;

namespace FileWatcher
{
    /// <summary>
    /// Argument provided to <see cref="Watcher.Added"/> event
    /// </summary>
    public class AddedEventArgs : EventArgs
    {
        /// <summary>
        /// Watcher ID
        /// </summary>
        public WatcherID Id { get; private set; }

        /// <summary>
        /// Watcher configuration
        /// </summary>
        public ConfigWatcherEntry Config { get; private set; }

        /// <summary>
        /// Initializes <see cref="AddedEventArgs"/> object.
        /// </summary>
        /// <param name="id">Watcher ID</param>
        /// <param name="config">Watcher configuration</param>
        public AddedEventArgs(WatcherID id, ConfigWatcherEntry config)
        {
            Id = id;
            Config = config;
        }
    }

    /// <summary>
    /// Argument provided to <see cref="Watcher.Removed"/> event
    /// </summary>
    public class RemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Watcher ID
        /// </summary>
        public WatcherID Id { get; private set; }

        /// <summary>
        /// Initializes <see cref="RemovedEventArgs"/> object.
        /// </summary>
        /// <param name="id">Watcher ID</param>
        public RemovedEventArgs(WatcherID id)
        {
            Id = id;
        }
    }

    /// <summary>
    /// Argument provided to <see cref="Watcher.StateChanged"/> event
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Watcher ID
        /// </summary>
        public WatcherID Id { get; private set; }

        /// <summary>
        /// Shows whether watcher was paused or resumed.
        /// <value>True when watcher was paused, false when watcher was resumed.</value>
        /// </summary>
        public bool Paused { get; private set; }

        /// <summary>
        /// Initializes <see cref="StateChangedEventArgs"/> object.
        /// </summary>
        /// <param name="id">Watcher ID</param>
        /// <param name="paused">Shows whether watcher was paused or resumed</param>
        public StateChangedEventArgs(WatcherID id, bool paused)
        {
            Id = id;
            Paused = paused;
        }
    }
}
