using System;
using System.IO;
using System.Runtime.Serialization.Json;

using Settings = FileWatcher.Properties.Settings;

namespace FileWatcher
{
    /// <summary>
    /// Loads and saves the watcher list as JSON in the user's application-data folder.
    /// </summary>
    static class ConfigurationManager
    {
        private static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(Config));

        private static string DirectoryPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Settings.Default.ConfigurationDirectoryName); }
        }

        private static string FilePath
        {
            get { return Path.Combine(DirectoryPath, Settings.Default.ConfigurationFileName); }
        }

        /// <summary>
        /// Gives an empty configuration while nothing has been saved yet.
        /// </summary>
        public static Config Load()
        {
            if (!File.Exists(FilePath))
                return new Config();

            using (var stream = File.OpenRead(FilePath))
                return (Config)Serializer.ReadObject(stream);
        }

        public static void Save(Config config)
        {
            Directory.CreateDirectory(DirectoryPath);
            using (var stream = File.Create(FilePath))
                Serializer.WriteObject(stream, config);
        }
    }
}
