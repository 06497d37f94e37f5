/*
 * Holds the scheduler timings: the delay before each action runs, how many times a failed action
 * may be rescheduled, and an optional shutdown timeout. The constructor validates the values, but
 * values restored by the data contract serializer skip it, because that serializer does not run
 * constructors. Being a struct, every read of it gives the caller its own copy.
 */
using System;
using System.Runtime.Serialization;

namespace FileWatcher
{
    [DataContract]
    public struct SchedulerConfig
    {
        private const int DefaultSchedulerTimeoutMillis = 1000;
        private const int DefaultReschedulingCount = 3;

        [DataMember]
        private int? shutdownTimeoutMillis;
        /// <summary>
        /// Reading .Value on a null shutdownTimeoutMillis throws InvalidOperationException, so
        /// check ShutdownDelayRequired first.
        /// </summary>
        public int ShutdownTimeoutMillis => shutdownTimeoutMillis.Value;

        public bool ShutdownDelayRequired => shutdownTimeoutMillis != null;

        [DataMember]
        public int TimeoutMillis { get; private set; }

        [DataMember]
        public int MaxReschedulingCount { get; private set; }

        /// <summary>
        /// The defaults are no shutdown timeout, a 1000 ms delay before each action, and at most 3
        /// schedulings.
        /// </summary>
        public static readonly SchedulerConfig DefaultConfig =
            new SchedulerConfig(null, DefaultSchedulerTimeoutMillis, DefaultReschedulingCount);

        public SchedulerConfig(int? shutdownTimeoutMillis, int schedulingTimeoutMillis, int maxReschedulingCount)
            : this()
        {
            // A null shutdown timeout is allowed and means no shutdown delay. MaxReschedulingCount
            // is not checked here, and a negative value is rejected later by the ActiveActionState
            // constructor.
            if (shutdownTimeoutMillis != null && shutdownTimeoutMillis <= 0)
            {
                throw new ArgumentException("Shutdown timeout must be greater than 0", "shutdownTimeoutMillis");
            }
            if (schedulingTimeoutMillis <= 0)
            {
                throw new ArgumentException("Scheduler timeout must be greater than 0", "schedulingTimeoutMillis");
            }

            this.shutdownTimeoutMillis = shutdownTimeoutMillis;
            TimeoutMillis = schedulingTimeoutMillis;
            MaxReschedulingCount = maxReschedulingCount;
        }
    }
}
