/*
 * Copies a file into a configured directory and turns each failure into a WatcherActionException
 * whose state tells the scheduler whether to retry. Settings come from the action's parameter
 * dictionary, Check validates them before use, Describe produces log text, and
 * ExtractConfiguration writes the settings back under the same keys. Report is the single exit for
 * failures and always throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FileWatcher
{
    internal class CopyAction : IWatcherAction
    {
        public string TargetPath { get; private set; }

        public bool Overwrite { get; set; }


        /// <summary>
        /// A missing or non-bool Overwrite value becomes false. A missing TargetPath stays null
        /// until Check reports it.
        /// </summary>
        public CopyAction(IDictionary<ConfigActionEntry.ParameterType, object> config)
        {
            TargetPath = ConfigActionEntry.ExtractProperty<string>(config, ConfigActionEntry.ParameterType.TargetPath);
            var overwrite = ConfigActionEntry.ExtractPropertyScalar<bool>(config, ConfigActionEntry.ParameterType.Overwrite);
            Overwrite = overwrite ?? false;
        }


        /// <summary>
        /// The filter argument is not used. The result is true when the target directory and the
        /// given directory have the same path, ignoring case.
        /// </summary>
        public bool Affects(string directory, string filter)
        {
            return FileSystemHelpers.IsSameDir(directory, TargetPath);
        }


        public void Check()
        {
            if (TargetPath == null)
            {
                throw new WatcherException(Properties.Resources.CopyActionPathIsNull);
            }
            if (!Directory.Exists(TargetPath))
            {
                throw new WatcherException(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Properties.Resources.CopyActionPathDoesNotExist, TargetPath));
            }
        }


        public string Describe(string path)
        {
            return string.Format(CultureInfo.InvariantCulture, "Copying from {0} to {1}{2}", path, TargetPath, Overwrite ? " with overwrite" : "");
        }


        /// <summary>
        /// For example, path C:\in\a.txt with TargetPath D:\out gives targetName D:\out\a.txt. Only
        /// the file name is kept, so subfolders of the source are not recreated.
        /// </summary>
        public void Act(string path)
        {
            var filename = Path.GetFileName(path);
            var targetName = Path.Combine(TargetPath, filename);
            // The catches for DirectoryNotFoundException, FileNotFoundException and
            // PathTooLongException come before the IOException catch, because C# requires a more
            // derived exception to be caught before its base. All of those map to
            // UnrecoverableFailure.
            try
            {
                File.Copy(path, targetName, Overwrite);
            }
            catch (UnauthorizedAccessException e)
            {
                Report(filename, targetName, WatcherActionState.UnrecoverableFailure, e);
            }
            catch (ArgumentException e)
            {
                Report(filename, targetName, WatcherActionState.UnrecoverableFailure, e);
            }
            catch (PathTooLongException e)
            {
                Report(filename, targetName, WatcherActionState.UnrecoverableFailure, e);
            }
            catch (DirectoryNotFoundException e)
            {
                Report(filename, targetName, WatcherActionState.UnrecoverableFailure, e);
            }
            catch (FileNotFoundException e)
            {
                Report(filename, targetName, WatcherActionState.UnrecoverableFailure, e);
            }
            catch (IOException e)
            {
                // Any other IOException, for example a locked file, is a TemporaryFailure unless
                // Overwrite is off and the target already exists. In that case the exception is
                // swallowed, the existing file is kept, and Act returns normally.
                if (Overwrite || !File.Exists(targetName))
                {
                    Report(filename, targetName, WatcherActionState.TemporaryFailure, e);
                }
            }
            catch (NotSupportedException e)
            {
                Report(filename, targetName, WatcherActionState.UnrecoverableFailure, e);
            }
        }


        /// <summary>
        /// Overwrite is stored as a boxed bool, so ExtractPropertyScalar&lt;bool&gt; in the
        /// constructor reads it back unchanged.
        /// </summary>
        public ConfigActionEntry ExtractConfiguration()
        {
            return new ConfigActionEntry(ConfigActionEntry.ActionType.Copy)
            {
                Data = {
                    {ConfigActionEntry.ParameterType.TargetPath, TargetPath},
                    {ConfigActionEntry.ParameterType.Overwrite, Overwrite}
                }
            };
        }


        /// <summary>
        /// Never returns normally. The message is built from resource strings, the file name, the
        /// target path and the inner message, and only the text of the original exception is
        /// carried over.
        /// </summary>
        private static void Report(string source, string targetDir, WatcherActionState state, Exception e)
        {
            throw new WatcherActionException(string.Format(CultureInfo.CurrentCulture, "{0} {1} {2} {3}: {4}",
                    Properties.Resources.UnableToCopy, source, Properties.Resources.CopyTo, targetDir, e.Message), state);
        }
    }
}
