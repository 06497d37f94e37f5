/*
 * Hands out increasing integers from a counter that several threads can use at once.
 */
using System.Threading;

namespace FileWatcher
{
    internal class IDGenerator
    {
        private int next;

        internal IDGenerator() : this(1) { }

        internal IDGenerator(int start)
        {
            next = start;
        }

        internal int Get()
        {
            // Interlocked.Increment returns the new value, so with the default start of 1 the
            // first ID is 2.
            return Interlocked.Increment(ref next);
        }
    }
}
