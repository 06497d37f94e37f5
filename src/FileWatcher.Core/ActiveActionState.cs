/*
 * Counts how many times one action has been scheduled and compares that count with a fixed
 * ceiling, so the scheduler can decide whether one more attempt is allowed.
 */
using System;

namespace FileWatcher
{
    internal class ActiveActionState
    {
        readonly int reschedulingCountMax;
        int reschedulingCount;

        
        public ActiveActionState(int maxReschedulingCount)
        {
            if (maxReschedulingCount < 0)
            {
                throw new ArgumentException("Rescheduling count is less than 0", "maxReschedulingCount");
            }
            reschedulingCountMax = maxReschedulingCount;
        }


        public void Scheduled()
        {
            ++reschedulingCount;
        }


        public bool CanReschedule()
        {
            // With a ceiling of 0 this is false from the start. With 3 it turns false after the
            // third Scheduled() call.
            return reschedulingCount < reschedulingCountMax;
        }
    }
}
