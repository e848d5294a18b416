/*
 * Asks for a destination folder and a layout, either direct or separate folders, and remembers
 * both between uses in the user context. On construction the stored path and format are restored,
 * with My Documents and Direct as defaults. OK only proceeds after the path checks pass, and then
 * both choices are stored again before the base OK handling runs.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for FormChangeAllDestinationsWpf.xaml
    /// </summary>
    public partial class FormChangeAllDestinationsWpf : OKCancelDialogFormWPF
    {
        private const string ChangeAllDestinationsFilePathKey = "ChangeAllDestinationsFilePathKey";
        private const string ChangeAllDestinationsDestinationFormatKey = "ChangeAllDestinationsDestinationFormatKey";

        public FormChangeAllDestinationsWpf()
        {
            InitializeComponent();
            InitializeFilePath();
            InitializeRadioButtons();
        }

        /// <summary>
        /// Computed from the radio buttons on each read, so it reflects the current selection
        /// rather than the stored value.
        /// </summary>
        internal DestinationFormat DestinationFormat => CheckRadioButtons();
        internal FilePath DestinationPath => filePathTextBoxAndButtonControl.FilePath;

        /// <summary>
        /// The checks run in order and only the first failure is shown: a blank path, then a
        /// missing directory, then a path that names an existing file. True is returned only when
        /// none of these apply.
        /// </summary>
        private bool VerifyDirectoryPath()
        {
            if (string.IsNullOrWhiteSpace(DestinationPath.Path))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DestinationPathMustBeProvided.Text);
            }
            else if (!DestinationPath.DirectoryExists(false))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DirectoryDoesNotExist.Text);
            }
            else if (DestinationPath.FileExists(false))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.DestinationMustBeADirectory.Text);
            }
            else
            {
                return true;
            }

            return false;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (!VerifyDirectoryPath()) return;

            JaldaLinContext.UserContext.SerializeAndDeposit(ChangeAllDestinationsFilePathKey, DestinationPath.Path);
            JaldaLinContext.UserContext.SerializeAndDeposit(ChangeAllDestinationsDestinationFormatKey, CheckRadioButtons());

            base.bitmapButtonOK_Click(sender, e);
        }

        private DestinationFormat CheckRadioButtons()
        {
            // An unset (null) IsChecked counts as not checked, so the result falls back to
            // SeparateFolders.
            return directRadioButton.IsChecked.GetValueOrDefault() ? DestinationFormat.Direct : DestinationFormat.SeparateFolders;
        }

        private void InitializeRadioButtons()
        {
            var destinationFormat = JaldaLinContext.UserContext.RetrieveAndDeserialize(ChangeAllDestinationsDestinationFormatKey, typeof(DestinationFormat));

            // With nothing stored yet, the form defaults to Direct.
            directRadioButton.IsChecked = destinationFormat == null || (DestinationFormat)destinationFormat == DestinationFormat.Direct;
            separateFoldersRadioButton.IsChecked = !directRadioButton.IsChecked;
        }

        private void InitializeFilePath()
        {
            // When no string path has been stored, the user's Documents folder is used.
            string path = JaldaLinContext.UserContext.RetrieveAndDeserialize(ChangeAllDestinationsFilePathKey, typeof(string)) as string ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

            filePathTextBoxAndButtonControl.FilePath = new FilePath(path, true);
        }
    }
}
