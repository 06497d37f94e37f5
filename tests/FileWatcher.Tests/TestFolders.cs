using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace FileWatcher.Tests
{
    /// <summary>
    /// Temporary folders for one test, deleted with it.
    /// </summary>
    sealed class TestFolders : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "filewatcher-" + Guid.NewGuid().ToString("N"));

        public string Make(string name)
        {
            var path = Path.Combine(root, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Writes the file beside the folder and moves it in, so the watcher sees one whole file.
        /// </summary>
        public void Drop(string folder, string name, string text = "data")
        {
            var staged = Path.Combine(Make("staging"), name);
            File.WriteAllText(staged, text);
            File.Move(staged, Path.Combine(folder, name));
        }

        public void Dispose()
        {
            try { Directory.Delete(root, true); }
            catch (IOException) { }
        }

        /// <summary>
        /// Polls the condition until it holds or the generous bound runs out.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(30))
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public static ConfigWatcherEntry Entry(string source, string filter, ConfigActionEntry.ActionType type, string target, bool overwrite = false)
        {
            var action = new ConfigActionEntry(type);
            action.Data[ConfigActionEntry.ParameterType.TargetPath] = target;
            action.Data[ConfigActionEntry.ParameterType.Overwrite] = overwrite;
            return new ConfigWatcherEntry(source, filter) { Actions = { action } };
        }

        public static Watcher Start(SchedulerConfig config)
        {
            var watcher = new Watcher { SchedulerConfig = config };
            watcher.Watch();
            return watcher;
        }
    }
}
