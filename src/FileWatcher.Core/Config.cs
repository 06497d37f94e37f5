/*
 * Describes the watcher setup as serializable data. A Config holds watcher entries and scheduler
 * settings, and each watcher entry holds a target, a filter, a paused flag and its action entries.
 * Each action entry pairs an action kind with a parameter dictionary. The action classes read that
 * dictionary through the two static helpers and write it back in the same shape.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FileWatcher
{
    [DataContract]
    public struct ConfigActionEntry
    {
        public enum ActionType
        {
            Copy,
            Move
        }

        public enum ParameterType
        {
            TargetPath,
            Overwrite
        }

        [DataMember]
        public ActionType Action { get; private set; }

        [DataMember]
        public IDictionary<ParameterType, object> Data { get; private set; }

        /// <summary>
        /// Returns null both when the key is absent and when the stored value is not a T, because
        /// the as cast yields null on a type mismatch. Only a null dictionary throws.
        /// </summary>
        public static T ExtractProperty<T>(IDictionary<ParameterType, object> config, ParameterType parameter) 
            where T : class
        {
            if (config == null)
            {
                throw new System.ArgumentNullException("config");
            }
            object target;
            if (!config.TryGetValue(parameter, out target))
            {
                return default(T);
            }
            return target as T;
        }

        public static T? ExtractPropertyScalar<T>(IDictionary<ParameterType, object> config, ParameterType parameter)
            where T : struct
        {
            if (config == null)
            {
                throw new System.ArgumentNullException("config");
            }
            object target;
            if (!config.TryGetValue(parameter, out target))
            {
                return default(T?);
            }
            // Unboxing needs the exact boxed type. For example, a boxed int stored under
            // Overwrite, read with T as bool, throws InvalidCastException here and comes back as
            // null.
            try
            {
                return (T)target;
            }
            catch (System.InvalidCastException)
            {
                return default(T?);
            }          
        }
        
        /// <summary>
        /// this() zero-initialises the struct so its auto-properties can be assigned in the body.
        /// The empty Data dictionary is what collection initializers such as Data = { ... } add to
        /// afterwards.
        /// </summary>
        public ConfigActionEntry(ActionType action)
            : this()
        {
            Action = action;
            Data = new Dictionary<ParameterType, object>();
        }
    }

    [DataContract]
    public class ConfigWatcherEntry
    {
        [DataMember]
        public string Target { get; private set; }
        [DataMember]
        public string Filter { get; private set; }
        [DataMember]
        public bool Paused { get; set; }
        [DataMember]
        public ICollection<ConfigActionEntry> Actions { get; private set; }

        /// <summary>
        /// A new entry starts unpaused and with no actions, which the caller adds to Actions.
        /// </summary>
        public ConfigWatcherEntry(string target, string filter)
        {
            Target = target;
            Filter = filter;
            Paused = false;
            Actions = new List<ConfigActionEntry>();
        }
    }

    [DataContract]
    public class Config
    {
        [DataMember]
        public ICollection<ConfigWatcherEntry> Watchers { get; private set; }
        [DataMember]
        public SchedulerConfig SchedulerConfig { get; set; }

        public Config()
        {
            Watchers = new List<ConfigWatcherEntry>();
            // The type name is fully qualified because the property named SchedulerConfig hides
            // the type inside this class.
            SchedulerConfig = FileWatcher.SchedulerConfig.DefaultConfig;
        }
    }
}
