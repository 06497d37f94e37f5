/*
 * Drives a started Watcher end to end on temporary folders. The tests cover copying by filter,
 * moving with overwrite, pausing and continuing, removing, refusing bad entries, and retrying a
 * blocked move before reporting it. Files arrive through Drop and results are polled with WaitFor,
 * so each test waits only as long as its condition needs, up to the polling bound.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using static FileWatcher.ConfigActionEntry.ActionType;
using static FileWatcher.Tests.TestFolders;

namespace FileWatcher.Tests
{
    public class WatcherTests
    {
        /// <summary>
        /// No shutdown delay, 50 ms rescheduling timeout and 3 rescheduling runs, so failures
        /// settle quickly.
        /// </summary>
        private static readonly SchedulerConfig Fast = new SchedulerConfig(null, 50, 3);

        [Fact]
        public void CopiesMatchingFilesOnly()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            using var watcher = Start(Fast);
            watcher.Add(Entry(source, "*.txt", Copy, target));

            // The non-matching file is dropped first, so by the time a.txt arrives it has had its
            // chance to be copied.
            folders.Drop(source, "skipped.log");
            folders.Drop(source, "a.txt");

            Assert.True(WaitFor(() => File.Exists(target + "a.txt")));
            // Copy leaves the source file in place.
            Assert.True(File.Exists(source + "a.txt"));
            Assert.False(File.Exists(target + "skipped.log"));
        }

        [Fact]
        public void MovesAndOverwritesAnExistingTarget()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            // An existing target with other text; with overwrite set, the move must replace it.
            File.WriteAllText(target + "a.txt", "old");
            using var watcher = Start(Fast);
            watcher.Add(Entry(source, "*.txt", Move, target, overwrite: true));

            folders.Drop(source, "a.txt", "new");

            Assert.True(WaitFor(() => !File.Exists(source + "a.txt") && File.ReadAllText(target + "a.txt") == "new"));
        }

        [Fact]
        public void PausedEntryCopiesNothingUntilContinued()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            using var watcher = Start(Fast);
            var states = new ConcurrentQueue<bool>();
            var errors = new ConcurrentQueue<string>();
            watcher.StateChanged += (sender, e) => states.Enqueue(e.Paused);
            watcher.Error += (sender, e) => errors.Enqueue(e.ErrorMessage);
            var id = watcher.Add(Entry(source, "*.txt", Copy, target));

            watcher.Pause(id);
            // Dropped while paused; the assertion below expects it never to be copied, even after
            // Continue.
            folders.Drop(source, "paused.txt");
            watcher.Continue(id);
            folders.Drop(source, "after.txt");

            Assert.True(WaitFor(() => File.Exists(target + "after.txt")));
            Assert.False(File.Exists(target + "paused.txt"));
            // One StateChanged per Pause and per Continue, true then false.
            Assert.Equal(new[] { true, false }, states);
            Assert.Empty(errors);

            watcher.Pause(WatcherID.Invalid);
            // An unknown ID is reported through Error rather than thrown, and raises no
            // StateChanged.
            Assert.StartsWith("Watcher has not been started, and does not exist in storage.", Assert.Single(errors));
            Assert.Equal(2, states.Count);
        }

        [Fact]
        public void RemovedEntryStopsCopying()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), removedTarget = folders.Make("removed"), keptTarget = folders.Make("kept");
            using var watcher = Start(Fast);
            var removed = new ConcurrentQueue<WatcherID>();
            var errors = new ConcurrentQueue<string>();
            watcher.Removed += (sender, e) => removed.Enqueue(e.Id);
            watcher.Error += (sender, e) => errors.Enqueue(e.ErrorMessage);
            var id = watcher.Add(Entry(source, "*.txt", Copy, removedTarget));
            // Both entries watch the same folder, so the kept copy proves the file was seen while
            // the removed entry did nothing.
            watcher.Add(Entry(source, "*.txt", Copy, keptTarget));

            watcher.Remove(id);
            folders.Drop(source, "a.txt");

            Assert.True(WaitFor(() => File.Exists(keptTarget + "a.txt")));
            Assert.False(File.Exists(removedTarget + "a.txt"));
            Assert.Equal(new[] { id }, removed);
            Assert.Empty(errors);

            watcher.Remove(id);
            // Removing the same ID twice gives one error and no second Removed event.
            Assert.Single(errors);
            Assert.Single(removed);
        }

        [Fact]
        public void AddRefusesBadEntries()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            using var watcher = Start(Fast);

            var missing = Assert.Throws<WatcherException>(() => watcher.Add(Entry(source + "missing", "*.txt", Copy, target)));
            var noActions = Assert.Throws<WatcherException>(() => watcher.Add(new ConfigWatcherEntry(source, "*.txt")));
            // The three refusals are a missing source folder, an entry without actions, and a move
            // whose target is the watched folder.
            var loop = Assert.Throws<WatcherException>(() => watcher.Add(Entry(source, "*.txt", Move, source)));

            Assert.StartsWith("Watcher entry config error: invalid target provided", missing.Message);
            Assert.StartsWith("Watcher entry config error: actions collection is empty", noActions.Message);
            Assert.StartsWith("Watcher entry config error: action affects watched directory", loop.Message);
            // A refused entry leaves nothing behind in the configuration.
            Assert.Empty(watcher.ExtractConfiguration().Watchers);
        }

        [Fact]
        public void TemporaryFailureIsRetriedThenReported()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out");
            // A directory with the file's name blocks the move on every run.
            Directory.CreateDirectory(target + "a.txt");
            const int delay = 250, runs = 3;
            using var watcher = Start(new SchedulerConfig(null, delay, runs));
            var errors = new ConcurrentQueue<string>();
            watcher.Error += (sender, e) => errors.Enqueue(e.ErrorMessage);
            watcher.Add(Entry(source, "*.txt", Move, target));

            var clock = Stopwatch.StartNew();
            folders.Drop(source, "a.txt");

            Assert.True(WaitFor(() => !errors.IsEmpty));
            // With 250 ms between 3 runs, the error cannot come before 250 × 3 = 750 ms.
            Assert.True(clock.ElapsedMilliseconds >= delay * runs, "the error came before every run was spent");
            Assert.StartsWith("Unable to Move a.txt to", Assert.Single(errors));
            // After the final failure the file stays in the source folder.
            Assert.True(File.Exists(source + "a.txt"));
        }
    }
}
