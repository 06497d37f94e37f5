/*
 * Action tab that turns a target directory and an overwrite checkbox into a ConfigActionEntry of
 * the type held in ActionTabType, throwing WatcherException on invalid input so the caller can
 * show the message.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using FileWatcher.Properties;

namespace FileWatcher
{
    /// <summary>
    /// Interaction logic for FileOperationAction.xaml
    /// </summary>
    public partial class FileOperationAction : UserControl, IActionTab
    {
        /// <summary>
        /// Must hold a defined ActionType before GetAction is called, otherwise GetAction throws.
        /// </summary>
        public ConfigActionEntry.ActionType?  ActionTabType { get; set; }


        public FileOperationAction()
        {
            InitializeComponent();
        }

        public ConfigActionEntry  GetAction()
        {
            string   targetDir  =  DirectoryChooser.PickFolderTextBox.Text;
            bool?    overwrite  =  OverwriteCheckBox.IsChecked;


            if (!DataValidation.ValidateDirectory(targetDir))
                throw new WatcherException(Properties.Resources.TargetDirIsNotValid);


            // Enum.IsDefined rejects values cast from numbers that match no member.
            if (  !ActionTabType.HasValue  ||  !Enum.IsDefined(typeof(ConfigActionEntry.ActionType), ActionTabType.Value)  )
                throw new WatcherException(string.Format(CultureInfo.CurrentCulture, "{0} {1} ({2})", Properties.Resources.UnknownActionType, ActionTabType, Properties.Resources.ProbablyABug));


            // Validation above ran on the text as typed, so the text is non-empty here; the
            // separator is appended only afterwards.
            if (targetDir[targetDir.Length-1] != Path.DirectorySeparatorChar)  targetDir += Path.DirectorySeparatorChar;  // Forcibly append and test the validity anyway

            var action = new ConfigActionEntry(ActionTabType.Value);
            action.Data[ConfigActionEntry.ParameterType.TargetPath]      = targetDir;
            // IsChecked is null for an indeterminate checkbox, in which case no Overwrite entry is
            // stored at all.
            if (overwrite.HasValue)
                action.Data[ConfigActionEntry.ParameterType.Overwrite]   = overwrite.Value;

            return action;
        }
    }
}
