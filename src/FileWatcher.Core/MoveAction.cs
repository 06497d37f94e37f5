/*
 * Moves a file into a configured directory and classifies failures as temporary or unrecoverable,
 * as the copy action does. Overwriting is done by deleting the existing target and attempting the
 * move once more, and a retry flag limits that to a single extra attempt. Settings are read from
 * and written back to the parameter dictionary, and Report is the single exit for failures, always
 * by throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace FileWatcher
{
    internal class MoveAction : IWatcherAction
    {
        public string TargetPath { get; private set; }
        public bool Overwrite { get; set; }

        public MoveAction(IDictionary<ConfigActionEntry.ParameterType, object> config)
        {
            // A missing TargetPath stays null until Check reports it. A missing or non-bool
            // Overwrite becomes false.
            TargetPath = ConfigActionEntry.ExtractProperty<string>(config, ConfigActionEntry.ParameterType.TargetPath);
            var overwrite = ConfigActionEntry.ExtractPropertyScalar<bool>(config, ConfigActionEntry.ParameterType.Overwrite);
            Overwrite = overwrite ?? false;
        }

        /// <summary>
        /// The filter argument is not used. The comparison is the same case-insensitive path
        /// comparison the copy action makes.
        /// </summary>
        public bool Affects(string directory, string filter)
        {
            return FileSystemHelpers.IsSameDir(directory, TargetPath);
        }


        public void Act(string path)
        {
            var filename = Path.GetFileName(path);
            var targetName = Path.Combine(TargetPath, filename);

            // The first attempt passes retry as false, which leaves room for one delete-and-retry
            // when overwriting.
            Act(path, targetName, filename, false);
        }


        public void Check()
        {
            if (TargetPath == null)
            {
                throw new WatcherException(Properties.Resources.MoveActionPathIsNull);
            }
            if (!Directory.Exists(TargetPath))
            {
                throw new WatcherException(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Properties.Resources.MoveActionPathDoesNotExist, TargetPath));
            }
        }


        public string Describe(string path)
        {
            return string.Format(CultureInfo.InvariantCulture, "Moving from {0} to {1}{2}", path, TargetPath, Overwrite ? " with overwrite" : "");
        }


        public ConfigActionEntry ExtractConfiguration()
        {
            return new ConfigActionEntry(ConfigActionEntry.ActionType.Move)
            {
                Data = {
                    {ConfigActionEntry.ParameterType.TargetPath, TargetPath},
                    {ConfigActionEntry.ParameterType.Overwrite, Overwrite}
                }
            };
        }


        /// <summary>
        /// Never returns normally. When called from Delete, the first argument is the source path
        /// and the second is the file being deleted.
        /// </summary>
        private static void Report(string source, string targetDir, WatcherActionState state, Exception e)
        {
            throw new WatcherActionException(string.Format(CultureInfo.CurrentCulture, "{0} {1} {2} {3}: {4}",
                    Properties.Resources.UnableToMove, source, Properties.Resources.MoveTo, targetDir, e.Message), state);
        }


        /// <summary>
        /// Returns true after a successful delete. Each caught failure goes through Report, which
        /// throws, so those cases leave by exception. File.Delete does not throw when the file is
        /// already gone.
        /// </summary>
        private static bool Delete(string toDelete, string movingSource)
        {

            try
            {
                File.Delete(toDelete);
                return true;
            }
            catch (DirectoryNotFoundException e)
            {
                Report(movingSource, toDelete, WatcherActionState.UnrecoverableFailure, e);
            }
            catch (IOException e)
            {
                // DirectoryNotFoundException derives from IOException and is caught first. Any
                // other IOException, such as a locked target, is a TemporaryFailure, so the
                // scheduler may retry the whole move.
                Report(movingSource, toDelete, WatcherActionState.TemporaryFailure, e);
            }
            catch (UnauthorizedAccessException e)
            {
                Report(movingSource, toDelete, WatcherActionState.UnrecoverableFailure, e);
            }
            return false;
        }

        /// <summary>
        /// retry is true only on the attempt made after deleting the target, which stops the delete
        /// branch from running a second time.
        /// </summary>
        private void Act(string path, string targetName, string filename, bool retry)
        {
            try
            {
                File.Move(path, targetName);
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
                // Trace: the first move fails because the target exists and Overwrite is on. The
                // target is deleted and the move is called again with retry true. If that move
                // fails again, this branch is skipped and the check below reports a
                // TemporaryFailure.
                if (File.Exists(targetName) && Overwrite && !retry)
                {
                    if (Delete(targetName, path))
                    {
                        Act(path, targetName, filename, true);
                    }
                    return;
                }

                // When Overwrite is off and the target exists, the exception is swallowed and the
                // source stays where it is. When the target is absent, for example because the
                // source is locked, the failure is temporary.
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
    }
}
