/*
 * Keeps watcher entries in a dictionary keyed by IDs it assigns itself. Add draws a fresh number
 * from its generator, stores the entry and writes the ID back into it. The other members look up,
 * remove, visit or export the stored entries.
 */
using System;
using System.Collections.Generic;

namespace FileWatcher
{
    internal class WatcherStorage
    {
        private IDictionary<WatcherID, WatcherEntry> storage = 
            new Dictionary<WatcherID, WatcherEntry>();
        private IDGenerator ids = new IDGenerator();

        
        public WatcherStorage()
        {
        }


        /// <summary>
        /// Because the generator starts at 1, the first ID handed out here is 2. The ID is written
        /// into the entry only after the dictionary accepts it.
        /// </summary>
        public WatcherID Add(WatcherEntry entry)
        {
            var id = new WatcherID(ids.Get());
            storage.Add(id, entry);
            entry.ID = id;
            return id;
        }


        public bool Remove(WatcherID id)
        {
            // Returns false when the ID is unknown, instead of throwing.
            return storage.Remove(id);
        }


        /// <summary>
        /// The action must not add or remove entries, because changing a Dictionary while
        /// enumerating it throws InvalidOperationException.
        /// </summary>
        public void Foreach(Action<WatcherEntry> action)
        {
            foreach (var e in storage.Values)
            {
                action(e);
            }
        }


        public WatcherEntry Get(WatcherID id)
        {
            WatcherEntry e;
            // An unknown ID yields null instead of throwing.
            if (!storage.TryGetValue(id, out e))
            {
                return null;
            }
            return e;
        }

        /// <summary>
        /// Appends one entry per stored watcher without clearing result first.
        /// </summary>
        public void ExtractConfiguration(ICollection<ConfigWatcherEntry> result)
        {
            foreach (var e in storage)
            {
                result.Add(e.Value.ExtractConfiguration());
            }
        }
    }
}
