namespace FileWatcher
{

#region Usings

using System.Runtime.Serialization;

#endregion Usings

    /// <summary>
    /// Enumeration of possible failures on trying to 
    /// evaluate and perform action
    /// </summary>
    [DataContract]
    internal enum WatcherActionState
    {
        /// <summary>
        /// Temporary failure that precludes action evaluation and performing.
        /// For example <see cref="CopyAction"/> can set this value if
        /// it cannot copy file because some application is using it at the moment.
        /// </summary>
        [EnumMember]
        TemporaryFailure,

        /// <summary>
        /// Unrecoverable (under no circumstances) failure that precludes action 
        /// evaluation and performing. For example <see cref="CopyAction"/>'s
        /// destination folder has no free space.
        /// </summary>
        [EnumMember]
        UnrecoverableFailure
    }

    /// <summary>
    /// Interface of an action that could be performed 
    /// with a file [system item] using Watcher class.
    /// </summary>
    internal interface IWatcherAction
    {
        /// <summary>
        /// Function that to be called on performing itself.
        /// </summary>
        /// <param name="path">
        /// Path of the filesystem item that caused
        /// this action execution e.g. modified or created file
        /// path
        /// </param>
        void Act(string path);

        /// <summary>
        /// Check whether or not this action affects directory and is invalid
        /// </summary>
        /// <param name="directory">Target directory to be checked</param>
        /// <param name="filter">Filter on watched items</param>
        /// <returns>
        /// <c>true</c> whether action affects current directory and could cause
        /// looping; <c>false</c> otherwise
        /// </returns>
        bool Affects(string directory, string filter);

        /// <summary>
        /// Check that action is or is not able to perform without any problems.
        /// </summary>
        /// <exception cref="WatcherException">
        /// Action cannot be performed or there is no such possibility 
        /// for some reason that is described in exception message.
        /// </exception>
        void Check();

        /// <summary>
        /// Get string description to be used on selected item that should
        /// correspond to <see cref="Act"/>.
        /// </summary>
        /// <param name="path">Path of item to describe</param>
        string Describe(string path);

        /// <summary>
        /// Extract watcher action configuration
        /// </summary>
        /// <returns>Watcher action configuration</returns>
        ConfigActionEntry ExtractConfiguration();
    }
}
