/*
 * Edits an FTP directory-listing data source: its connection, its remote folder and two checkboxes
 * for searching subdirectories and including directory entries. RefreshView copies the model into
 * the controls while _Suspended is set, and the change handlers skip while it is set, so only user
 * edits reach Action. The connection and the folder are chosen through the same connection and
 * remote-file dialogs that the FTP action control uses, with files hidden in the browser.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.Properties;
using Selmerel.DataTransfer.Wizards;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer
{
    using static Selmerel.Localization.Localizable;

    public partial class FtpListControlWPF : FlowActionControlBaseWPF
    {
        /// <summary>
        /// Casts the base Action to the FTP file-system source; an action of another type gives
        /// null.
        /// </summary>
        public DataflowItemDataSourceFtpFileSystem Action { get => base.Action as DataflowItemDataSourceFtpFileSystem; set => base.Action = value; }

        public FtpListControlWPF()
            : base()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            // Keeps the control assignments below from writing back through the handlers.
            _Suspended = true;
            base.RefreshView();

            // Shows the connection's ToString text, or an empty box when no connection is set.
            textBoxConnectionInfo.Text = Action.Connection != null ? Action.Connection.ToString() : string.Empty;
            textBoxRemoteFile.Text = Action.RemotePath == null ? string.Empty : Action.RemotePath.Path;
            checkBoxLookInSubdirectories.IsChecked = Action.SearchInSubdirectories;
            checkBoxIncludeDirectories.IsChecked = Action.IncludeEntriesForDirectories;

            _Suspended = false;
        }

        private void CheckBoxIncludeDirectories_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            // IsChecked is bool? and .Value is read directly, so these handlers rely on the
            // checkboxes being two-state.
            Action.IncludeEntriesForDirectories = checkBoxIncludeDirectories.IsChecked.Value;
        }

        private void checkBoxLookInSubdirectories_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            Action.SearchInSubdirectories = checkBoxLookInSubdirectories.IsChecked.Value;
        }

        private void buttonModelConnection_Click(object sender, EventArgs e)
        {
            var form = new FormFtpConnectionWPF
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            form.CurrentInstance = Action.Connection;

            // Only an explicit true from the dialog replaces the connection; RefreshView then
            // redisplays it.
            if (form.ShowDialog() == true)
            {
                Action.Connection = form.CurrentInstance;
                RefreshView();
            }
        }

        private void fileTextBoxAndButtonRemote_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            Action.RemotePath.SetPath(textBoxRemoteFile.Text, false);
        }

        private void textBoxRemoteFile_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            // Creates the remote path on the first edit; here the second SetPath argument is
            // false, whereas the FTP action control passes true.
            if (Action.RemotePath == null)
            {
                Action.RemotePath = new FilePath();
            }
            Action.RemotePath.SetPath(textBoxRemoteFile.Text, false);
        }

        private void buttonRemoteFileClick_Click(object sender, EventArgs e)
        {
            // Refuses to browse when the connection's protocol cannot list files.
            if (!Action.Connection.Details.CanListFiles)
            {
                InfoBoxWPF.ShowMessage(Messages.TheSelectedProtocolDoesNotAllowForTheListingOfFiles.Text);
                return;
            }
            var form = new FtpFileDialogWPF();
            form.ConnectionInfo = Action.Connection;
            form.RelativePath = textBoxRemoteFile.Text;
            // The browser is shown without files.
            form.ShowFiles = false;
            form.ShowDialog();
            // Accepts the path on a true dialog result or an OK result; setting the text then runs
            // textBoxRemoteFile_TextChanged, which stores it.
            if (form.DialogResult.GetValueOrDefault() || form.MessageBoxResult == MessageBoxResult.OK)
                textBoxRemoteFile.Text = form.RelativePath;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelConnection.Content = Controls.FtpListControl_labelConnection_Text;
            groupBoxRemote.Header = Controls.FtpListControl_groupBoxRemote_Text;
            label1.Content = Controls.FtpListControl_label1_Text;
            buttonRemoteFileClick.Content = Controls.FtpListControl_buttonRemoteFileClick_Text;
            buttonModelConnection.Content = Controls.FtpListControl_buttonModelConnection_Text;
            // The checkbox captions reuse the resource strings of the file-system source editor.
            checkBoxLookInSubdirectories.Content = Controls.FileSystemSourceEditControl_checkBoxLookInSubdirectories_Text;
            checkBoxIncludeDirectories.Content = Controls.FileSystemSourceEditControl_checkBoxIncludeDirectories_Text;
        }
    }
}
