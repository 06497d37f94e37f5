/*
 * Asks for confirmation. Both buttons raise DecisionMade: Remove with Approved true, Cancel with
 * false.
 */
using System;
using System.Windows.Controls;

namespace FileWatcher
{
    /// <summary>
    /// Asks whether the selected watchers are to be removed.
    /// </summary>
    public partial class WatcherRemovalDialog : UserControl
    {
        public event EventHandler<ConfirmationEventArgs> DecisionMade;


        public WatcherRemovalDialog()
        {
            InitializeComponent();

            RemoveButton.Command = new RelayCommand(() => OnDecisionMade(true));
            CancelButton.Command = new RelayCommand(() => OnDecisionMade(false));
        }

        private void OnDecisionMade(bool approved)
        {
            // Copied first, so with no subscribers the click does nothing.
            var handler = DecisionMade;
            if (handler != null)
                handler(this, new ConfirmationEventArgs(approved));
        }
    }
}
