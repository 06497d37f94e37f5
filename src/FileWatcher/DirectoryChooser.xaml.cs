/*
 * Reusable folder picker made of a text box and a button wired to ChooseFolder. A forbidden sign
 * is shown while the typed path does not name an existing directory. Other controls read the path
 * directly from PickFolderTextBox.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ButtonsCommands = FileWatcher.Commands;

namespace FileWatcher
{
    /// <summary>
    /// Interaction logic for DirectoryChooser.xaml
    /// </summary>
    public partial class DirectoryChooser : UserControl
    {
        private ButtonsCommands.ChooseFolder  ChooseFolderCommand { get; set; }


        public DirectoryChooser()
        {
            InitializeComponent();
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            ChooseFolderCommand  =  new ButtonsCommands.ChooseFolder(PickFolderTextBox);

            PickFolderButton.Command = ChooseFolderCommand;
        }

        private void PickFolderTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string path = PickFolderTextBox.Text;
            // Empty text hides the sign; because ValidateDirectory checks Directory.Exists, the
            // sign also appears for a well-formed path that does not exist.
            if (!string.IsNullOrEmpty(path)  &&  (!DataValidation.ValidateDirectory(path)))  PickFolderForbiddenSign.Visibility = Visibility.Visible;
            else                                                                             PickFolderForbiddenSign.Visibility = Visibility.Hidden;
        }
    }
}
