/*
 * Command that lets the user pick a folder in a dialog and writes the chosen path into the text
 * box given at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

using Environment = System.Environment;
using TextBox = System.Windows.Controls.TextBox;

namespace FileWatcher.Commands
{
    class ChooseFolder : ICommand
    {
        public TextBox TextBox { get; private set; }

        /// <summary>
        /// Never raised, because CanExecute always returns true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public ChooseFolder(TextBox textBox)
        {
            if (textBox == null)  throw new ArgumentNullException("textBox");

            TextBox = textBox;
        }


        public bool CanExecute(object parameter)
        {
            return true;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1508:AvoidDeadConditionalCode", Justification = "ReSharper specific warning", MessageId = "tb")]
        public void Execute(object parameter)
        {
            using (var dlg = new FolderBrowserDialog())
            {
                // Browsing starts at the desktop.
                dlg.RootFolder = Environment.SpecialFolder.Desktop;

                DialogResult result = dlg.ShowDialog();
                // Any other result, such as Cancel, leaves the text box unchanged; setting Text
                // raises the box's TextChanged handlers, such as the validation sign in
                // DirectoryChooser.
                if (result == DialogResult.OK  ||  result == DialogResult.Yes)
                {
                    string path = dlg.SelectedPath;
                    if (path != null)  TextBox.Text = path;
                }
            }
        }
    }
}
