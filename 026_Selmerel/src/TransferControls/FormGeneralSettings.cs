/*
 * Lets the user pick the source and destination database connections and an optional CDC info
 * directory for a sync setting. It edits an XML-serialized copy that is written back to the load
 * settings browser only when OK is clicked. RefreshControls copies the copy's values into the
 * labels and the directory picker. Each connection button opens a connection picker, may clear
 * existing entity maps when the connection changes, stores the new connection in the copy and
 * raises OnChanged. The _Refresh flag separates programmatic updates of the directory picker from
 * user edits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Selmerel.WindowsControls;
using Selmerel.Core;
using System.IO;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.TransferControls
{
    public class FormGeneralSettings : OKCancelDialogForm
    {
        /// <summary>
        /// True while RefreshControls fills the controls, so FilePathChanged does not write those
        /// same values back into the settings.
        /// </summary>
        private bool _Refresh;
        /// <summary>
        /// Copy of the caller's settings; every edit in this dialog lands here until OK commits it.
        /// </summary>
        private readonly DataModelSyncSetting _TempSyncSettings;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Label labelSourceConnection;
        private Button buttonSpecifySourceConnection;
        private FilePathTextBoxAndButtonWithCloudControl filePathCdcInfoDirectory;
        private GroupBox groupBox2;
        private Label lblDestinationDataModel;
        private Label lblSourceDataModel;
        private Label labelDestinationConnection;
        private Button buttonSpecifyDestinationConnection;
        private string _connectionstring = String.Empty;
        /// <summary>
        /// Raised after a source or destination connection has been chosen and stored.
        /// </summary>
        public event Action OnChanged;

        public FormGeneralSettings(IFileContext fileContext, DataModelSyncSetting syncSettings)
        {
            InitializeComponent();

            filePathCdcInfoDirectory.FilePathChanged += FilePathCdcInfoDirectory_FilePathChanged;

            // Must come after InitializeComponent, which turns the custom button on.
            ShowCustomButton = false;

            _TempSyncSettings = syncSettings.CloneWithXmlSerialization();

            // With a null context the picker keeps the null FileContext assigned in
            // InitializeComponent.
            if (fileContext != null)
            {
                filePathCdcInfoDirectory.FileContext = fileContext;
            }

            RefreshControls();
        }

        public LoadSettingsBrowserControl LoadSettingsBrowser => IDE.IdeManager.Instance.GetDockableWindowInnerControl("LoadSettingsBrowser") as LoadSettingsBrowserControl;

        public void RaiseChanged()
        {
            OnChanged?.Invoke();
        }

        private void RefreshControls()
        {
            _Refresh = true;

            if (_TempSyncSettings != null)
            {
                // A null connection sets the label text to null, which WinForms shows as empty.
                labelSourceConnection.Text = _TempSyncSettings.SourceConnectionInfo?.GetDetail(true);
                labelDestinationConnection.Text = _TempSyncSettings.DestinationConnectionInfo?.GetDetail(true);
                filePathCdcInfoDirectory.FilePath = _TempSyncSettings?.SourceOptions?.CdcInfoDirectory;
                filePathCdcInfoDirectory.IsDirectory = true;
            }

            _Refresh = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            lblDestinationDataModel.Text = Localization.Localizable.Controls.ChooseDestinationDatabase;
            lblSourceDataModel.Text = Localization.Localizable.Controls.ChooseSourceDatabase;
            groupBox1.Text = Localization.Localizable.Controls.labelSourceDataModel;
            groupBox2.Text = Localization.Localizable.Controls.labelDestinationDataModel;
            // Clears the designer's label text so the localized description carries the caption.
            filePathCdcInfoDirectory.FilePathLabelText = "";
            // Joins the localized directory label and the localized optional marker with a space.
            filePathCdcInfoDirectory.Description = Localization.Localizable.Controls.labelCDCInfoDirectory + " " + Localization.Localizable.Controls.Optional;
            filePathCdcInfoDirectory.RemoveLeftMargin = true;
            filePathCdcInfoDirectory.SetWidth = 515;
        }

        private void FilePathCdcInfoDirectory_FilePathChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }

            // Only user edits reach this line, and they update the copy's CDC directory
            // immediately.
            _TempSyncSettings.SourceOptions.CdcInfoDirectory = filePathCdcInfoDirectory.FilePath;
        }

        /// <summary>
        /// Opens the connection picker restricted to database providers and, on OK, replaces the
        /// copy's source connection.
        /// </summary>
        private void buttonSpecifySourceConnection_Click(object sender, EventArgs e)
        {
            var formConnections = new FormConnectionColl();

            // Keeps only the Database entry of the supported provider list, so the picker offers
            // database connections only.
            formConnections.DataProviderTypeFilter = Common.GetFilterForSupportedProviders().Where(provider => provider == DataProviderType.Database).ToList();
            formConnections.TestConnectionBeforeClosing = true;
            formConnections.MruTag = DefaultManager.ConnectionMru;
            formConnections.LoadRecentItems();
            formConnections.StartPosition = FormStartPosition.CenterParent;
            formConnections.AskForDatabaseName = true;
            formConnections.TopMost = true;

            DatabaseInfo selectedDatabase = null;

            // The picker starts from a serialized copy of the current connection, so changes made
            // in the picker and then cancelled do not reach the settings. Without a current
            // connection it starts from an empty database connection.
            if (_TempSyncSettings?.SourceConnectionInfo != null)
            {
                selectedDatabase = ObjectCopier.CloneWithSerialization(_TempSyncSettings.SourceConnectionInfo);
            }
            else
            {
                selectedDatabase = new DatabaseInfo
                {
                    DataProvider = DataProviderType.Database
                };
            }

            formConnections.CurrentInstance = new DataSource(selectedDatabase);

            // Cancel leaves the settings, the labels and the browser title unchanged.
            if (formConnections.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var database = formConnections.CurrentInstance.DatabaseInfo;

            // Connections are compared by their detail text; a previous null connection counts as
            // a change whenever the new detail is not null.
            if (_TempSyncSettings.SourceConnectionInfo?.GetDetail(true) != database.GetDetail(true))
            {
                // The prompt appears only when entities are already mapped. Answering No keeps the
                // existing maps but still switches to the new connection.
                if (_TempSyncSettings?.Entities?.Count > 0 && InfoBox.ShowYesNo(Localization.Localizable.Messages.SourceDataModelIsAlreadyMapped_DoYouWantToReplaceIt.Text) == DialogResult.Yes)
                {
                    _TempSyncSettings.ClearDataModelMaps(null);
                }
            }

            // Shows the new connection's detail and mirrors it in the browser's title box.
            _connectionstring = labelSourceConnection.Text = formConnections.CurrentInstance.DatabaseInfo.GetDetail(true);
            LoadSettingsBrowser.textboxTitle.Text = labelSourceConnection.Text;

            if (_TempSyncSettings != null)
            {
                _TempSyncSettings.SourceConnectionInfo = database;
            }
            // Listeners are notified even when the connection text did not change.
            RaiseChanged();
        }

        /// <summary>
        /// Same flow as the source button, applied to the destination connection and its label.
        /// </summary>
        private void buttonSpecifyDestinationConnection_Click(object sender, EventArgs e)
        {
            var formConnections = new FormConnectionColl();

            formConnections.DataProviderTypeFilter = Common.GetFilterForSupportedProviders().Where(provider => provider == DataProviderType.Database).ToList();
            formConnections.TestConnectionBeforeClosing = true;
            formConnections.MruTag = DefaultManager.ConnectionMru;
            formConnections.LoadRecentItems();
            formConnections.StartPosition = FormStartPosition.CenterParent;
            formConnections.AskForDatabaseName = true;
            formConnections.TopMost = true;

            DatabaseInfo selectedDatabase = null;

            if (_TempSyncSettings?.DestinationConnectionInfo != null)
            {
                selectedDatabase = ObjectCopier.CloneWithSerialization(_TempSyncSettings.DestinationConnectionInfo);
            }
            else
            {
                selectedDatabase = new DatabaseInfo
                {
                    DataProvider = DataProviderType.Database
                };
            }

            formConnections.CurrentInstance = new DataSource(selectedDatabase);

            if (formConnections.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var database = formConnections.CurrentInstance.DatabaseInfo;

            // As for the source, a changed detail text with mapped entities asks whether to clear
            // all maps.
            if (_TempSyncSettings.DestinationConnectionInfo?.GetDetail(true) != database.GetDetail(true))
            {
                if (_TempSyncSettings?.Entities?.Count > 0 && InfoBox.ShowYesNo(Localization.Localizable.Messages.SourceDataModelIsAlreadyMapped_DoYouWantToReplaceIt.Text) == DialogResult.Yes)
                {
                    _TempSyncSettings.ClearDataModelMaps(null);
                }
            }

            _connectionstring = labelDestinationConnection.Text = formConnections.CurrentInstance.DatabaseInfo.GetDetail(true);
            LoadSettingsBrowser.textboxTitle.Text = labelSourceConnection.Text;

            if (_TempSyncSettings != null)
            {
                _TempSyncSettings.DestinationConnectionInfo = database;
            }
            RaiseChanged();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Only this handler hands the edited copy to the browser; closing the dialog any other
            // way leaves the browser's setting as it was.
            LoadSettingsBrowser.SyncSetting = _TempSyncSettings;
            base.bitmapButtonOK_Click(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            labelSourceConnection = new Label();
            buttonSpecifySourceConnection = new Button();
            filePathCdcInfoDirectory = new FilePathTextBoxAndButtonWithCloudControl();
            groupBox2 = new GroupBox();
            lblDestinationDataModel = new Label();
            lblSourceDataModel = new Label();
            labelDestinationConnection = new Label();
            buttonSpecifyDestinationConnection = new Button();
            panelBody.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();

            panelBody.Controls.Add(groupBox2);
            panelBody.Controls.Add(filePathCdcInfoDirectory);
            panelBody.Controls.Add(groupBox1);
            panelBody.Size = new Size(668, 191);

            groupBox1.Controls.Add(lblSourceDataModel);
            groupBox1.Controls.Add(labelSourceConnection);
            groupBox1.Controls.Add(buttonSpecifySourceConnection);
            groupBox1.Dock = DockStyle.Top;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(668, 62);
            groupBox1.TabIndex = 39;
            groupBox1.TabStop = false;
            groupBox1.Text = "Pick Source";

            labelSourceConnection.AutoEllipsis = true;
            labelSourceConnection.Location = new Point(272, 20);
            labelSourceConnection.Name = "labelSourceConnection";
            labelSourceConnection.Size = new Size(396, 21);
            labelSourceConnection.TabIndex = 38;
            labelSourceConnection.TextAlign = ContentAlignment.MiddleLeft;

            buttonSpecifySourceConnection.Location = new Point(215, 18);
            buttonSpecifySourceConnection.Name = "buttonSpecifySourceConnection";
            buttonSpecifySourceConnection.Size = new Size(54, 23);
            buttonSpecifySourceConnection.TabIndex = 37;
            buttonSpecifySourceConnection.Text = "...";
            buttonSpecifySourceConnection.UseVisualStyleBackColor = true;
            buttonSpecifySourceConnection.Click += buttonSpecifySourceConnection_Click;

            filePathCdcInfoDirectory.AllowFileEdit = true;
            filePathCdcInfoDirectory.AllowSkinning = true;
            filePathCdcInfoDirectory.ApplyControlFormatting = false;
            filePathCdcInfoDirectory.BackColor = SystemColors.Window;
            filePathCdcInfoDirectory.Description = "(Optional)";
            filePathCdcInfoDirectory.DesignerContext = null;
            filePathCdcInfoDirectory.DirectoryDefaultTag = "GeneralDirectory";
            filePathCdcInfoDirectory.Dock = DockStyle.Bottom;
            filePathCdcInfoDirectory.FileContext = null;
            filePathCdcInfoDirectory.FilePathLabelText = "CDC Info Directory:";
            filePathCdcInfoDirectory.FileTypes = default(FileTypes);
            filePathCdcInfoDirectory.FileUsage = default(FileUsage);
            filePathCdcInfoDirectory.IsDirectory = true;
            filePathCdcInfoDirectory.Location = new Point(0, 119);
            filePathCdcInfoDirectory.Margin = new Padding(4, 4, 4, 4);
            filePathCdcInfoDirectory.Name = "filePathCdcInfoDirectory";
            filePathCdcInfoDirectory.Size = new Size(668, 72);
            filePathCdcInfoDirectory.SuspendFocusBasedNotification = false;
            filePathCdcInfoDirectory.TabIndex = 40;

            groupBox2.Controls.Add(labelDestinationConnection);
            groupBox2.Controls.Add(buttonSpecifyDestinationConnection);
            groupBox2.Controls.Add(lblDestinationDataModel);
            groupBox2.Dock = DockStyle.Top;
            groupBox2.Location = new Point(0, 62);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(668, 56);
            groupBox2.TabIndex = 41;
            groupBox2.TabStop = false;
            groupBox2.Text = "Pick Destination";

            lblDestinationDataModel.AutoEllipsis = true;
            lblDestinationDataModel.Location = new Point(13, 22);
            lblDestinationDataModel.Name = "lblDestinationDataModel";
            lblDestinationDataModel.Size = new Size(181, 19);
            lblDestinationDataModel.TabIndex = 2;
            lblDestinationDataModel.Text = "Choose Destination Data Model:";

            lblSourceDataModel.AutoEllipsis = true;
            lblSourceDataModel.Location = new Point(13, 24);
            lblSourceDataModel.Name = "lblSourceDataModel";
            lblSourceDataModel.Size = new Size(181, 19);
            lblSourceDataModel.TabIndex = 39;
            lblSourceDataModel.Text = "Choose Source Data Model:";

            labelDestinationConnection.AutoEllipsis = true;
            labelDestinationConnection.Location = new Point(272, 18);
            labelDestinationConnection.Name = "labelDestinationConnection";
            labelDestinationConnection.Size = new Size(396, 21);
            labelDestinationConnection.TabIndex = 40;
            labelDestinationConnection.TextAlign = ContentAlignment.MiddleLeft;

            buttonSpecifyDestinationConnection.Location = new Point(215, 16);
            buttonSpecifyDestinationConnection.Name = "buttonSpecifyDestinationConnection";
            buttonSpecifyDestinationConnection.Size = new Size(54, 23);
            buttonSpecifyDestinationConnection.TabIndex = 39;
            buttonSpecifyDestinationConnection.Text = "...";
            buttonSpecifyDestinationConnection.UseVisualStyleBackColor = true;
            buttonSpecifyDestinationConnection.Click += buttonSpecifyDestinationConnection_Click;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(668, 214);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "FormGeneralSettings";
            ShowCancel = true;
            ShowCustomButton = true;
            helpProvider.SetShowHelp(this, true);
            ShowIcon = false;
            Text = "Select Data Models";
            TopMost = true;

            panelBody.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
