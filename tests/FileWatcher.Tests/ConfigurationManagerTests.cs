/*
 * Checks a full round trip. A paused move entry and its scheduler settings pass through
 * Watcher.ExtractConfiguration, ConfigurationManager.Save and Load. A fresh Watcher given the
 * loaded list must keep the entry paused.
 */
using System;
using System.IO;
using Xunit;
using static FileWatcher.ConfigActionEntry.ParameterType;
using static FileWatcher.Tests.TestFolders;

namespace FileWatcher.Tests
{
    public class ConfigurationManagerTests
    {
        [Fact]
        public void SavedListComesBackWithPausedEntry()
        {
            using var folders = new TestFolders();
            string source = folders.Make("in"), target = folders.Make("out"), appData = folders.Make("appdata");
            // On non-Windows .NET, ApplicationData resolves from XDG_CONFIG_HOME, so the saved
            // file lands in the test's own folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
            // Nothing is saved there yet, so Load returns an empty Config rather than failing.
            Assert.Empty(ConfigurationManager.Load().Watchers);

            Config saved;
            using (var watcher = Start(new SchedulerConfig(5000, 200, 4)))
            {
                watcher.Pause(watcher.Add(Entry(source, "*.txt", ConfigActionEntry.ActionType.Move, target, overwrite: true)));
                saved = watcher.ExtractConfiguration();
            }
            ConfigurationManager.Save(saved);
            var loaded = ConfigurationManager.Load();

            Assert.True(File.Exists(Path.Combine(appData, "File Watcher", "FileWatcher.json")));
            var entry = Assert.Single(loaded.Watchers);
            Assert.Equal((source, "*.txt", true), (entry.Target, entry.Filter, entry.Paused));
            var action = Assert.Single(entry.Actions);
            Assert.Equal(ConfigActionEntry.ActionType.Move, action.Action);
            // The target path and overwrite flag are read back from the action's data dictionary.
            Assert.Equal(target, ConfigActionEntry.ExtractProperty<string>(action.Data, TargetPath));
            Assert.Equal(true, ConfigActionEntry.ExtractPropertyScalar<bool>(action.Data, Overwrite));
            var scheduler = loaded.SchedulerConfig;
            Assert.Equal((5000, 200, 4), (scheduler.ShutdownTimeoutMillis, scheduler.TimeoutMillis, scheduler.MaxReschedulingCount));

            using var restored = new Watcher();
            restored.UpdateConfiguration(loaded);
            restored.Watch();
            // The paused flag must survive loading and Watch, not only serialization.
            Assert.True(Assert.Single(restored.ExtractConfiguration().Watchers).Paused);
        }
    }
}
