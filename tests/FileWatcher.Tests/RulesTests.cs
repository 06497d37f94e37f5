/*
 * Checks rules around the watcher: SchedulerConfig limits, filter and folder validation, and
 * rename handling. It also checks LifetimeThread's queue order and shutdown, and how
 * ActiveActionsScheduler retries or cancels a blocked move when disposed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using NLog;
using Xunit;
using static FileWatcher.Tests.TestFolders;

namespace FileWatcher.Tests
{
    public class RulesTests
    {
        [Fact]
        public void SchedulerConfigRefusesTimeoutsOfZeroOrLess()
        {
            Assert.Throws<ArgumentException>(() => new SchedulerConfig(null, 0, 3));
            // Zero is refused both as the rescheduling timeout and as a given shutdown timeout,
            // while a null shutdown timeout is accepted elsewhere in these tests.
            Assert.Throws<ArgumentException>(() => new SchedulerConfig(0, 100, 3));
        }

        [Fact]
        public void FileRenamedIntoTheFilterIsActedOn()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            using var watcher = Start(new SchedulerConfig(null, 50, 3));
            watcher.Add(Entry(source, "*.txt", ConfigActionEntry.ActionType.Copy, target));

            folders.Drop(source, "a.tmp");
            // Make returns folders ending in a separator, so plain concatenation builds the paths.
            // The file matches *.txt only after the rename.
            File.Move(source + "a.tmp", source + "a.txt");

            Assert.True(WaitFor(() => File.Exists(target + "a.txt")));
        }

        [Fact]
        public void AddPageAcceptsWildcardsAndRefusesSeparatorsBlanksAndMissingFolders()
        {
            using var folders = new TestFolders();
            var folder = folders.Make("in");

            Assert.True(DataValidation.ValidateFilter("*.t?t"));
            // A filter naming a subfolder is refused, as is a blank one.
            Assert.False(DataValidation.ValidateFilter("sub" + Path.DirectorySeparatorChar + "*.txt"));
            Assert.False(DataValidation.ValidateFilter(" "));
            Assert.True(DataValidation.ValidateDirectory(folder));
            Assert.False(DataValidation.ValidateDirectory(folder + "missing"));
        }

        private sealed class RecordingThread : LifetimeThread
        {
            public readonly ConcurrentQueue<string> Calls = new ConcurrentQueue<string>();

            protected override Logger Log => LogManager.GetCurrentClassLogger();

            /// <summary>
            /// Records "wrong thread" instead of the name if the action ever runs off the thread's
            /// own loop.
            /// </summary>
            public void Queue(string name) => Add(() => Calls.Enqueue(IsCallingThread ? name : "wrong thread"));

            public void QueueCall(Action action) => Add(action);

            protected override void Init() => Calls.Enqueue("init");

            protected override void Cleanup() => Calls.Enqueue("cleanup");
        }

        [Fact]
        public void LifetimeThreadRunsQueueInOrderAndCannotRestart()
        {
            using var thread = new RecordingThread();
            thread.Queue("a");
            // Queued before Start and throwing. The expected record has no entry for it, and b and
            // c still run, so a failing action does not stop the queue.
            thread.QueueCall(() => throw new IOException("a failing action"));
            thread.Start();
            thread.Queue("b");
            thread.Queue("c");
            Assert.True(WaitFor(() => thread.Calls.Contains("c")));

            thread.Stop();
            thread.Join();

            Assert.Equal(new[] { "init", "a", "b", "c", "cleanup" }, thread.Calls);
            // A stopped thread refuses a second Start.
            Assert.Throws<InvalidOperationException>(() => thread.Start());
        }

        [Fact]
        public void LifetimeThreadDisposedByItsOwnActionStopsCleanly()
        {
            var thread = new RecordingThread();
            // The thread disposes itself from inside its own action. The test expects cleanup to
            // run and Join to return.
            thread.QueueCall(thread.Dispose);
            thread.Start();

            Assert.True(WaitFor(() => thread.Calls.Contains("cleanup")));
            thread.Join();
        }

        [Fact]
        public void SchedulerStopWaitsForPendingRetriesOrCancelsAfterShutdownTimeout()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            File.WriteAllText(source + "a.txt", "a");
            File.WriteAllText(source + "b.txt", "b");
            // A directory named a.txt in the target blocks moving a.txt, so every attempt fails.
            Directory.CreateDirectory(target + "a.txt");
            var move = new MoveAction(Entry(source, "*.txt", ConfigActionEntry.ActionType.Move, target).Actions.Single().Data);
            var errors = new ConcurrentQueue<string>();

            var waiting = new ActiveActionsScheduler { Config = new SchedulerConfig(null, 50, 3) };
            waiting.Error += (sender, e) => errors.Enqueue(e.ErrorMessage);
            waiting.Schedule(move, source + "a.txt", WatcherID.Invalid);
            waiting.Dispose();
            // Checked right after Dispose. With no shutdown timeout, Dispose has waited until the
            // 3 runs at 50 ms were spent and the error was reported.
            Assert.StartsWith("Unable to Move a.txt to", Assert.Single(errors));

            var cancelling = new ActiveActionsScheduler { Config = new SchedulerConfig(50, 10000, 3) };
            cancelling.Schedule(move, source + "b.txt", WatcherID.Invalid);
            cancelling.Dispose();
            // With a 50 ms shutdown timeout against a 10000 ms rescheduling timeout, Dispose gives
            // up first, and b.txt, which nothing blocks, is never moved.
            Assert.True(File.Exists(source + "b.txt"));
            Assert.False(File.Exists(target + "b.txt"));
        }
    }
}
