/*
 * Defines the exceptions this library throws. WatcherException derives from
 * InvalidOperationException and is used for configuration and check failures, while
 * WatcherActionException adds a state that tells the scheduler whether a failed action may be
 * retried.
 */
using System;
using System.Runtime.Serialization;

namespace FileWatcher
{
    [Serializable]
    public class WatcherException : InvalidOperationException
    {
        public WatcherException()
        {
        }


        public WatcherException(string message)
            : base(message)
        {
        }


        public WatcherException(string message, Exception exception)
            : base(message, exception)
        {
        }


        /// <summary>
        /// Serialization constructor required for a [Serializable] exception to be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected WatcherException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }

    [Serializable]
    class WatcherActionException : WatcherException
    {
        /// <summary>
        /// TemporaryFailure makes the scheduler reschedule while attempts remain. Any other state
        /// raises its Error event.
        /// </summary>
        public WatcherActionState State { get; private set; }

        public WatcherActionException(string message, WatcherActionState state)
            : base(message)
        {
            State = state;
        }
    }

}
