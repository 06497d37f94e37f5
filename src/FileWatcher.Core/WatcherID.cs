namespace FileWatcher
{
#region Usings

using System;
using System.Globalization;

#endregion Usings

    /// <summary>
    /// Type-safe watcher entry id
    /// </summary>
    public struct WatcherID
    {
        /// <summary>
        /// Invalid id is signed by -1 value
        /// </summary>
        const int InvalidId = -1;

        internal WatcherID(int id)
            : this()
        {
            ID = id;
        }

        internal int ID
        {
            get;
            private set;
        }

        /// <summary>
        /// ID that can be used to indicate that no ID is set
        /// </summary>
        public static readonly WatcherID Invalid = new WatcherID(InvalidId);

        /// <summary>
        /// Equal operator on watcher entry ID objects
        /// </summary>
        /// <param name="left">Left watcher ID object</param>
        /// <param name="right">Right watcher ID object</param>
        /// <returns>
        /// Whether or not IDs inside left and right are the same
        /// </returns>
        // I know it is pointless to define equal operator in C# but it
        // actually has sense in case of implicit struct conversion
        // http://stackoverflow.com/a/9630250
        public static bool operator ==(WatcherID left, WatcherID right)
        {
            return left.Equals(right);
        }

        /// <summary>
        /// Not equal operator on watcher entry ID objects
        /// </summary>
        /// <param name="left">Left watcher ID object</param>
        /// <param name="right">Right watcher ID object</param>
        /// <returns>
        /// Whether or not IDs inside left and right are not the same
        /// </returns>
        /// <remarks>
        /// Reference equal operator has no sense for structs and
        /// is translated to <see cref="Equals"/> call (considering
        /// custom <see cref="Equals"/> implementation)
        /// </remarks>
        public static bool operator !=(WatcherID left, WatcherID right)
        {
            return !(left == right);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only the int, matching Equals, so IDs work as dictionary keys.
            return ID.GetHashCode();
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override bool Equals(object obj)
        {
            // basic check for Equals(Object that)
            WatcherID other;
            // A boxed value of any other type, or null, is never equal.
            if (!(obj is WatcherID))
            {
                return false;
            }

            other = (WatcherID)obj;
            return ID == other.ID;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override string ToString()
        {
            // Formatting follows the current culture, so the text can differ between machines. It
            // is meant for display, not as a stable key.
            return ID.ToString(CultureInfo.CurrentCulture);
        }
    }
}
