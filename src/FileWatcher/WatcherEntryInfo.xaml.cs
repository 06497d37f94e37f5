/*
 * Shows one watcher's state in the main list. MarkPaused and MarkRunning swap the state mark and
 * dim or restore WatchpointControl. AddAction appends one wrapped line per action, and ReportError
 * reveals the error text.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace FileWatcher
{
    /// <summary>
    /// One watcher in the main list: its path and filter, whether it runs, its actions and its last
    /// error.
    /// </summary>
    public partial class WatcherEntryInfo : UserControl
    {
        private const string RunningMark = "\u25B6";
        private const string PausedMark = "\u23F8";

        /// <summary>
        /// Set only in the constructor, so a row always refers to the same watcher.
        /// </summary>
        public WatcherID Id { get; private set; }


        public WatcherEntryInfo(WatcherID id)
        {
            InitializeComponent();
            Id = id;
        }

        public void MarkPaused()
        {
            StateMark.Text = PausedMark;
            // Half opacity marks the paused row, and MarkRunning restores full opacity.
            WatchpointControl.Opacity = 0.5;
        }

        public void MarkRunning()
        {
            StateMark.Text = RunningMark;
            WatchpointControl.Opacity = 1;
        }

        /// <summary>
        /// Lists the action; the extra text, when given, follows its description.
        /// </summary>
        public void AddAction(ConfigActionEntry.ActionType action, string extra)
        {
            var text = ActionToString(action);
            // A null or empty extra adds nothing, not even the space. For example, Copy with extra
            // X lists the copy text, a space, then X.
            if (!string.IsNullOrEmpty(extra))  text += " " + extra;

            ActionsList.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap });
        }

        public void ReportError(string message)
        {
            ErrorText.Text = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Properties.Resources.Error, message);
            // Nothing in this class collapses ErrorText again; a later call only replaces the
            // message.
            ErrorText.Visibility = Visibility.Visible;
        }


        private static string ActionToString(ConfigActionEntry.ActionType action)
        {
            switch (action)
            {
                case ConfigActionEntry.ActionType.Copy:
                    return Properties.Resources.AddMenuActionCopy;

                case ConfigActionEntry.ActionType.Move:
                    return Properties.Resources.AddMenuActionMove;

                default:
                    // A value other than Copy or Move is still listed, with its enum text, instead
                    // of throwing.
                    return string.Format(CultureInfo.CurrentCulture, "{0} {1} ({2})", Properties.Resources.UnknownActionType, action, Properties.Resources.ProbablyABug);
            }
        }
    }
}
