/*
 * Collects a watching directory, a file filter and one action from the selected action tab,
 * validates them, and hands the resulting watcher configuration to whoever subscribes to
 * WatcherAdded. Pressing Return or the apply button runs the same command. That command builds the
 * configuration through ExtractConfig and then raises the event together with a completion
 * callback. Validation failures and WatcherExceptions end up in the error label through
 * ReportError, and ClearError hides that label again whenever the control's visibility changes.
 * While an add is in flight the form is disabled and a progress ring spins until the callback
 * re-enables it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FileWatcher.Properties;
using MahApps.Metro.Controls;
using NLog;

using System.Diagnostics;

namespace FileWatcher
{
    /// <summary>
    /// Interaction logic for AddingPage.xaml
    /// </summary>
    public partial class AddingPage : UserControl
    {
        private static readonly Logger  log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised by Apply with the built configuration; the form stays disabled until a subscriber
        /// invokes the supplied callback.
        /// </summary>
        public event EventHandler<WatcherAddedEventArgs>  WatcherAdded;

        private ICommand                                  AddApplied;


        public AddingPage()
        {
            InitializeComponent();
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            AddApplied         =  new RelayCommand(Apply);

            ApplyButton.Command =  AddApplied;

            // Return with no modifiers triggers the same command as the apply button, so both
            // paths go through Apply.
            InputBindings.Add(new KeyBinding(AddApplied,         Key.Return,  ModifierKeys.None));
        }


        private IActionTab CurrentActionTab
        {
            get
            {
                object content = ActionTabs.SelectedContent;

                // Throws a WatcherException instead of returning null when the selected content is
                // not an IActionTab; ExtractConfig catches it and shows its message.
                var tab = content as IActionTab;
                if (tab == null)
                    throw new WatcherException(string.Format(CultureInfo.CurrentCulture, "{0} ({1})", Properties.Resources.NoActionTab, Properties.Resources.ProbablyABug));

                return tab;
            }
        }

        private ConfigWatcherEntry ExtractConfig()
        {
            var watchingDirectory  =  WatchingDirectoryChooser.PickFolderTextBox.Text;
            var watcherFilter      =  WatcherFilter.Text;

            try
            {
                // Read before the field checks, so a missing action tab is reported even when the
                // directory and filter are also wrong.
                var actionTab = CurrentActionTab;

                if (  string.IsNullOrWhiteSpace(watchingDirectory)  ||  !DataValidation.ValidateDirectory(watchingDirectory)  )
                {
                    ReportError(Properties.Resources.WatchingDirIsNotADirectory);
                    return null;
                }
                if (  string.IsNullOrWhiteSpace(watcherFilter)      ||  !DataValidation.ValidateFilter(watcherFilter)      )
                {
                    ReportError(Properties.Resources.InvalidFilter);
                    return null;
                }


                // GetAction signals invalid input by throwing WatcherException, which the catch
                // below turns into a shown error message.
                var action = actionTab.GetAction();  // This should throw if there's an error

                // The last-character index cannot go out of range because the whitespace check
                // above rejected empty text; for example "C:\Data" is stored as "C:\Data\" while
                // "C:\Data\" stays unchanged.
                if (watchingDirectory[watchingDirectory.Length-1] != Path.DirectorySeparatorChar)
                    watchingDirectory += Path.DirectorySeparatorChar;  // Forcibly append and test the validity anyway

                // The collection initializer adds the single action to the entry's Actions
                // collection.
                return new ConfigWatcherEntry(watchingDirectory, watcherFilter)
                {
                    Actions = { action }
                };
            }
            catch (WatcherException e)
            {
                ReportError(e.Message);
                return null;
            }
        }


        private void WatcherFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            string filterText = WatcherFilter.Text;
            // Empty text hides the sign so a blank field is not flagged; whitespace-only text is
            // non-empty and fails ValidateFilter, so it shows the sign.
            if (!string.IsNullOrEmpty(filterText)  &&  !DataValidation.ValidateFilter(filterText))  PickFilterForbiddenSign.Visibility = Visibility.Visible;
            else                                                                                     PickFilterForbiddenSign.Visibility = Visibility.Hidden;
        }


        private void Apply()
        {
            var         config       =  ExtractConfig();
            // Copied to a local so the null check and the raise use the same delegate list even if
            // a handler unsubscribes in between.
            EventHandler<WatcherAddedEventArgs>  eWatcherAdded  =  WatcherAdded;

            // Nothing happens when validation failed, since the error is already shown, or when no
            // one is subscribed.
            if (config != null  &&  eWatcherAdded != null)
            {
                MainGrid.IsEnabled = false;

                AddingProgressRing.IsActive = true;

                // Disable and enable back the main grid and progress ring so that nobody tries to fiddle with the fields while adding is not complete
                Action<WatcherID, bool, string> callback = (id, success, errorMessage) =>
                {
                    // Re-enables the form before checking success, so both outcomes leave the
                    // fields editable again; the signature matches the callback WatcherThread.Add
                    // accepts.
                    AddingProgressRing.IsActive = false;  MainGrid.IsEnabled = true;

                    if (!success)  {  ReportError(errorMessage);  return;  }

                    log.Debug(string.Format(CultureInfo.InvariantCulture, "File watcher entry id {0} is successfuly created", id));
                };

                eWatcherAdded(this, new WatcherAddedEventArgs(config, callback));
            }
        }


        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void ReportError(string message)
        {
            log.Error(message);
            ErrorLabel.Content     = message;
            ErrorLabel.Visibility  = Visibility.Visible;
        }

        private void ClearError()
        {
            ErrorLabel.Visibility  = Visibility.Hidden;
            ErrorLabel.Content     = null;
        }


        /// <summary>
        /// Clears a stale error whenever the page is shown or hidden.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ClearError();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves keyboard focus from the control itself to the next focusable element once
            // loading finishes.
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
