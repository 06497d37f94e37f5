using System;

namespace FileWatcher
{
    /// <summary>
    /// Argument provided to <see cref="AddingPage.WatcherAdded"/> event
    /// </summary>
    public class WatcherAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Configuration of the watcher to add
        /// </summary>
        public ConfigWatcherEntry Config { get; private set; }

        /// <summary>
        /// Called with the new ID, whether adding succeeded, and the error message
        /// </summary>
        public Action<WatcherID, bool, string> Callback { get; private set; }

        /// <summary>
        /// Initializes <see cref="WatcherAddedEventArgs"/> object.
        /// </summary>
        /// <param name="config">Configuration of the watcher to add</param>
        /// <param name="callback">Called once adding is done</param>
        public WatcherAddedEventArgs(ConfigWatcherEntry config, Action<WatcherID, bool, string> callback)
        {
            Config = config;
            Callback = callback;
        }
    }

    /// <summary>
    /// Argument provided to <see cref="WatcherRemovalDialog.DecisionMade"/> event
    /// </summary>
    public class ConfirmationEventArgs : EventArgs
    {
        /// <summary>
        /// Whether the user approved
        /// </summary>
        public bool Approved { get; private set; }

        /// <summary>
        /// Initializes <see cref="ConfirmationEventArgs"/> object.
        /// </summary>
        /// <param name="approved">Whether the user approved</param>
        public ConfirmationEventArgs(bool approved)
        {
            Approved = approved;
        }
    }

    /// <summary>
    /// Argument provided to <see cref="SettingsPage.SettingsApplied"/> event
    /// </summary>
    public class SettingsAppliedEventArgs : EventArgs
    {
        /// <summary>
        /// The applied scheduler settings
        /// </summary>
        public SchedulerConfig Config { get; private set; }

        /// <summary>
        /// Initializes <see cref="SettingsAppliedEventArgs"/> object.
        /// </summary>
        /// <param name="config">The applied scheduler settings</param>
        public SettingsAppliedEventArgs(SchedulerConfig config)
        {
            Config = config;
        }
    }
}
