/*
 * Edits scheduler settings. Setting Configuration writes its values into the text boxes. Apply
 * parses them back into a new SchedulerConfig and raises SettingsApplied, and Cancel raises
 * SettingsCanceled. Each time the page becomes visible it raises ResetSettings, so the owner can
 * assign the current settings again. Bad input never leaves the page: its message is logged and
 * shown in ErrorLabel until the next Configuration assignment clears it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using NLog;

namespace FileWatcher
{
    /// <summary>
    /// Edits the scheduler settings.
    /// </summary>
    public partial class SettingsPage : UserControl
    {
        /// <summary>
        /// Used by ReportError, so each refused value is also written to the log.
        /// </summary>
        private static readonly Logger  log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Raised each time the page becomes visible, so that the owner can fill in the current settings.
        /// </summary>
        public event EventHandler                            ResetSettings;
        public event EventHandler<SettingsAppliedEventArgs>  SettingsApplied;
        public event EventHandler                            SettingsCanceled;

        private SchedulerConfig                              configuration;


        public SettingsPage()
        {
            InitializeComponent();

            ApplyButton.Command   =  new RelayCommand(Apply);
            CancelButton.Command  =  new RelayCommand(Cancel);
        }

        /// <summary>
        /// Setting it fills in the fields.
        /// </summary>
        public SchedulerConfig Configuration
        {
            get { return configuration; }
            set
            {
                var culture = CultureInfo.CurrentCulture;
                configuration = value;

                EnableShutdownTimeoutCheckBox.IsChecked  =  value.ShutdownDelayRequired;
                // A disabled shutdown delay shows as an empty box rather than a number, and Apply
                // ignores that box while the check box is clear.
                ShutdownTimeoutTextBox.Text              =  value.ShutdownDelayRequired ? value.ShutdownTimeoutMillis.ToString(culture) : "";
                ReschedulingTimeoutTextBox.Text          =  value.TimeoutMillis.ToString(culture);
                ReschedulingCountTextBox.Text            =  value.MaxReschedulingCount.ToString(culture);
                ClearError();
            }
        }


        /// <summary>
        /// A refused value shows its message and raises nothing.
        /// </summary>
        private void Apply()
        {
            try
            {
                int? shutdownTimeout = null;
                // IsChecked is a nullable bool, so only an explicit true reads the box. With the
                // box cleared, even unparsable text in it does not block Apply.
                if (EnableShutdownTimeoutCheckBox.IsChecked == true)
                    shutdownTimeout = ReadNumber(ShutdownTimeoutTextBox, Properties.Resources.ShutdownTimeout);
                int reschedulingTimeout  =  ReadNumber(ReschedulingTimeoutTextBox, Properties.Resources.ReschedulingTimeout);
                int reschedulingCount    =  ReadNumber(ReschedulingCountTextBox, Properties.Resources.ReschedulingCount);

                // NumberStyles.Integer accepts a leading sign, so "-1" parses and is refused here.
                // Zero or negative timeouts are left to SchedulerConfig, which the tests expect to
                // throw ArgumentException as well.
                if (reschedulingCount < 0)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", Properties.Resources.ReschedulingCount, Properties.Resources.ReschedulingCountExplanation));

                // Assigning through the property rewrites the boxes from the new values and clears
                // any earlier error.
                Configuration = new SchedulerConfig(shutdownTimeout, reschedulingTimeout, reschedulingCount);
            }
            catch (ArgumentException e)
            {
                ReportError(e.Message);
                return;
            }

            // Raised outside the try, so an ArgumentException thrown by a handler is not shown as
            // a bad field.
            var handler = SettingsApplied;
            if (handler != null)
                handler(this, new SettingsAppliedEventArgs(configuration));
        }

        private void Cancel()
        {
            var handler = SettingsCanceled;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns FormatException and OverflowException into an ArgumentException prefixed with the
        /// field's name, so Apply needs only one catch. For example, "12a" gives the name, a colon
        /// and the parse message.
        /// </summary>
        private static int ReadNumber(TextBox field, string name)
        {
            try
            {
                return int.Parse(field.Text, NumberStyles.Integer, CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", name, e.Message), e);
            }
        }

        private void ReportError(string message)
        {
            log.Error(message);
            ErrorLabel.Content     = message;
            ErrorLabel.Visibility  = Visibility.Visible;
        }

        private void ClearError()
        {
            ErrorLabel.Visibility  = Visibility.Collapsed;
            ErrorLabel.Content     = null;
        }


        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var handler = ResetSettings;
            // NewValue is the boxed new IsVisible, so the event fires when the page is shown, not
            // when it is hidden.
            if ((bool)e.NewValue  &&  handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
