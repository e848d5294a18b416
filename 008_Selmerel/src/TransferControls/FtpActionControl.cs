/*
 * Edits one FTP flow action. RefreshView copies the action's file action, connection URL, local
 * path, remote path and new file name into the controls, and the change handlers write edits back
 * to the action. _Suspended is set while RefreshView fills the controls, so the handlers skip
 * those programmatic changes. SetControlState shows only the fields the chosen action uses. The
 * remote browser's result reaches the action through the remote text box and its handler.
 */
using System;
using System.Windows.Forms;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public partial class FtpActionControl : FlowActionControlBase
    {
        public FtpActionControl()
        {
            InitializeComponent();
            FillActionCombo();

            // Handlers are attached only after the designer setup and the combo fill, so values
            // set there never reach the action.
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            textBoxNewFileName.TextChanged += textBoxNewFileName_TextChanged;
            fileTextBoxAndButtonLocal.FilePathChanged += fileTextBoxAndButtonSource_FilePathChanged;
            textBoxRemoteFile.TextChanged += textBoxRemoteFile_TextChanged;
        }

        public Transfer.IFlowItemDataFtp Action
        {
            // The `as` cast yields null when the base action isn't an IFlowItemDataFtp.
            get { return base.Action as Transfer.IFlowItemDataFtp; }
            set { base.Action = value; }
        }

        private void FillActionCombo()
        {
            // The combo lists the FtpFileAction values, and its selection is read and written as
            // CurrentEnumValue.
            comboBox1.EnumType = typeof(Transfer.Workflow.FtpFileAction);
        }

        protected override void RefreshView()
        {
            // The assignments below can fire the change handlers, which would otherwise write the
            // same values straight back to the action.
            _Suspended = true;
            base.RefreshView();

            comboBox1.CurrentEnumValue = Action.FileAction;
            if (Action.Connection != null)
            {
                // This forces the FTP provider type on every refresh, which includes a connection
                // just picked in the dialog.
                Action.Connection.ProviderType = Core.Files.FSProviderType.Ftp;
            }

            // A null connection and an empty URL both show an empty box.
            textBoxConnectionInfo.Text = Action.Connection != null && !string.IsNullOrEmpty(Action.Connection.Url)
                ? Action.Connection.Url
                : string.Empty;

            fileTextBoxAndButtonLocal.FilePath = Action.LocalPath;
            // A null remote path shows as empty, and typing in the box later creates one.
            textBoxRemoteFile.Text = Action.RemotePath == null ? string.Empty : Action.RemotePath.Path;
            textBoxNewFileName.Text = Action.NewFileName;

            SetControlState();
            _Suspended = false;
        }

        private void SetControlState()
        {
            // Download, upload and download-delete show both groups. Delete and exists show only
            // the remote path, and rename adds the new-name panel. Any other action leaves
            // visibility as it was. For example, Rename hides Local Info and shows Remote Info
            // together with New File Name.
            if (Action.FileAction == FtpFileAction.DownloadFile ||
                Action.FileAction == FtpFileAction.UploadFile || Action.FileAction == FtpFileAction.DownloadDeleteHttp)
            {
                groupBoxLocal.Visible = true;
                groupBoxRemote.Visible = true;
                panelNewName.Visible = false;
            }
            else if (Action.FileAction == FtpFileAction.DeleteFile || Action.FileAction == FtpFileAction.Exists)
            {
                groupBoxLocal.Visible = false;
                groupBoxRemote.Visible = true;
                panelNewName.Visible = false;
            }
            else if (Action.FileAction == FtpFileAction.Rename)
            {
                groupBoxLocal.Visible = false;
                groupBoxRemote.Visible = true;
                panelNewName.Visible = true;
            }

            // Downloads pick a local folder to write into, and every other action picks a file to
            // read.
            if (Action.FileAction == FtpFileAction.DownloadFile)
            {
                fileTextBoxAndButtonLocal.IsDirectory = true;
                fileTextBoxAndButtonLocal.FileUsage = FileUsage.Write;
            }
            else
            {
                fileTextBoxAndButtonLocal.IsDirectory = false;
                fileTextBoxAndButtonLocal.FileUsage = FileUsage.Read;
            }
        }

        private void buttonModelConnection_Click(object sender, EventArgs e)
        {
            var dialog = new FormFtpConnection();
            dialog.StartPosition = FormStartPosition.CenterScreen;
            // The dialog starts from the current connection. On Cancel the action keeps that
            // connection unchanged.
            dialog.CurrentInstance = Action.Connection;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Action.Connection = dialog.CurrentInstance;
                // The refresh shows the new URL and sets the new connection's provider type to
                // FTP.
                RefreshView();
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }
            // The new action is stored first, then the visible fields are updated from the stored
            // action.
            Action.FileAction = (FtpFileAction)comboBox1.CurrentEnumValue;
            SetControlState();
        }

        private void textBoxNewFileName_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }
            Action.NewFileName = textBoxNewFileName.Text;
        }

        private void fileTextBoxAndButtonRemote_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            Action.RemotePath.SetPath(textBoxRemoteFile.Text, true);
        }

        private void textBoxRemoteFile_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            if (Action.RemotePath == null)
            {
                // The path object is created on the first edit, so SetPath has an object to write
                // into.
                Action.RemotePath = new FilePath();
            }

            Action.RemotePath.SetPath(textBoxRemoteFile.Text, true);
        }

        private void fileTextBoxAndButtonSource_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended)
            {
                return;
            }

            Action.LocalPath = fileTextBoxAndButtonLocal.FilePath;
        }

        private void buttonRemoteFileClick_Click(object sender, EventArgs e)
        {
            if (!Action.Connection.Details.CanListFiles)
            {
                // Protocols that can't list files get a message instead of the browser.
                InfoBox.ShowMessage(Localizable.Messages.TheSelectedProtocolDoesNotAllowForTheListingOfFiles.Text);
                return;
            }

            var dialog = new FtpFileDialog();
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.ConnectionInfo = Action.Connection;
            dialog.RelativePath = textBoxRemoteFile.Text;
            // For download, rename and exists the browser shows files. For all other actions
            // ShowFiles is off.
            if (Action.FileAction == FtpFileAction.DownloadFile || Action.FileAction == FtpFileAction.Rename ||
                Action.FileAction == FtpFileAction.Exists)
            {
                dialog.ShowFiles = true;
            }
            else
            {
                dialog.ShowFiles = false;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Setting the text fires textBoxRemoteFile_TextChanged, which stores the chosen
                // path in Action.RemotePath.
                textBoxRemoteFile.Text = dialog.RelativePath;
            }
        }

        protected override void LocalizeStrings()
        {
            // Base strings come first, then this control's labels and picker texts replace the
            // designer's fixed text.
            base.LocalizeStrings();

            labelConnection.Text = Localizable.Controls.FtpActionControl_labelConnection_Text;
            labelFtpAction.Text = Localizable.Controls.FtpActionControl_labelFtpAction_Text;
            groupBoxLocal.Text = Localizable.Controls.FtpActionControl_groupBoxLocal_Text;
            fileTextBoxAndButtonLocal.DirectoryDefaultTag = Localizable.Controls.FtpActionControl_fileTextBoxAndButtonLocal_DirectoryDefaultTag;
            fileTextBoxAndButtonLocal.FilePathLabelText = Localizable.Controls.FtpActionControl_fileTextBoxAndButtonLocal_FilePathLabelText;
            groupBoxRemote.Text = Localizable.Controls.FtpActionControl_groupBoxRemote_Text;
            label1.Text = Localizable.Controls.FtpActionControl_label1_Text;
            buttonRemoteFileClick.Text = Localizable.Controls.FtpActionControl_buttonRemoteFileClick_Text;
            labelNewFileName.Text = Localizable.Controls.FtpActionControl_labelNewFileName_Text;
            buttonModelConnection.Text = Localizable.Controls.FtpActionControl_buttonModelConnection_Text;
        }
    }
}
