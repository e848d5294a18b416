/*
 * Lets the user choose whether an action implementing IContainsReferenceToAction uses a named
 * shared connection from the document or its own database info. RefreshView fills the combo with
 * the document's connection names and sets the radio buttons from SharingConnection. It then shows
 * either the combo or the embedded connection editor, and _ModifiedByRefresh keeps the handlers
 * from writing back during that. The radio and combo handlers write the user's choice straight
 * into the action. CanAssignConnectionInfo is the commit step: it copies the chosen DbInfo into
 * the action, opens a test connection, and on success records that DbInfo in DefaultManager.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class SharedConnectionControl : BaseDataFlowItemEditorControl
    {
        #region Fields
        /// <summary>
        /// A new DatabaseInfo built from the info passed to AssignDbInfoToControl. Its provider
        /// filter decides which provider types the editor offers.
        /// </summary>
        protected DatabaseInfo _OriginalDbInfo;
        private ComboBox comboBoxSharedConnections;
        private DataSourceCollectionControlWithOnlyConnectionInfo connectionInfoCollControl;
        private GroupBox groupBoxTop;
        private RadioButton radioButtonDbInfo;
        private RadioButton radioButtonSharedConn;
        #endregion

        #region Constructors

        public SharedConnectionControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Null when Action doesn't implement the interface. Only CanAssignConnectionInfo tests for
        /// that; the other members use it directly.
        /// </summary>
        private IContainsReferenceToAction CurrentInstance => Action as IContainsReferenceToAction;
        /// <summary>
        /// Read each time AssignDbInfoToControl runs and passed to the editor as
        /// AskForDatabaseName, so it has to be set before a refresh to take effect.
        /// </summary>
        public bool AskForDatabase { get; set; }


        #endregion
        #region Protected Methods

        protected override void RefreshView()
        {
            // Setting Checked on both radio buttons fires their CheckedChanged handlers. Those
            // would otherwise write SharingConnection back and rerun the layout in the middle of
            // the refresh.
            _ModifiedByRefresh = true;
            FillCombo();
            radioButtonSharedConn.Checked = CurrentInstance.SharingConnection;
            radioButtonDbInfo.Checked = !CurrentInstance.SharingConnection;
            HandleAvailabilityOfOptions();
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// In own-connection mode it shows the editor, disables the combo and reloads the editor
        /// from the action's DbInfo. In shared mode it hides the editor and enables the combo, and
        /// it selects the stored name only if that name is in the list; otherwise it leaves the
        /// current selection as it is.
        /// </summary>
        private void HandleAvailabilityOfOptions()
        {
            if (!CurrentInstance.SharingConnection)
            {
                connectionInfoCollControl.Visible = true;
                comboBoxSharedConnections.Enabled = false;
                AssignDbInfoToControl(CurrentInstance.DbInfo);
            }
            else
            {
                connectionInfoCollControl.Visible = false;
                comboBoxSharedConnections.Enabled = true;
                if (!String.IsNullOrEmpty(CurrentInstance.SharedConnectionName) &&
                    comboBoxSharedConnections.Items.Contains(CurrentInstance.SharedConnectionName))
                {
                    comboBoxSharedConnections.SelectedItem = CurrentInstance.SharedConnectionName;
                }
            }
        }

        protected void AssignDbInfoToControl(DatabaseInfo dbInfo)
        {
            _OriginalDbInfo = new DatabaseInfo(dbInfo);
            connectionInfoCollControl.ShowSchema = true;
            // A null or empty filter falls back to Common's supported-provider filter. Whichever
            // filter is chosen is also used to fetch recent data sources.
            if (_OriginalDbInfo.providerFilter == null || _OriginalDbInfo.providerFilter.Count == 0)
            {
                connectionInfoCollControl.DataProviderTypeFilter = Common.GetFilterForSupportedProviders();
            }
            else
            {
                connectionInfoCollControl.DataProviderTypeFilter = _OriginalDbInfo.providerFilter;
            }

            connectionInfoCollControl.DisableProviderTypeCombo = false;
            connectionInfoCollControl.AskForDatabaseName = this.AskForDatabase;
            connectionInfoCollControl.RecentlyUsed = DefaultManager
                .RetrieveRecentDataSources(connectionInfoCollControl.DataProviderTypeFilter).ToList();
            // The editor gets a DataSource wrapping dbInfo, and CanAssignConnectionInfo reads
            // DatabaseInfo back from it in own-connection mode.
            connectionInfoCollControl.CurrentInstance = new DataSource(dbInfo);
        }

        private void FillCombo()
        {
            // Without a designer context the combo keeps whatever items it had.
            if (DesignerContext == null) return;
            comboBoxSharedConnections.Items.Clear();
            // The keys of DbConnections become the items, so the combo holds connection names.
            // SharedConnectionName is later used as a key into the same dictionary.
            comboBoxSharedConnections.Items.AddRange(DesignerContext.DocumentContext.DbConnections.Keys.Cast<object>().ToArray());
        }

        /// <summary>
        /// Returns false when there is no action, when shared mode has no name chosen, or when the
        /// test connection throws CPException, in which case its message is shown. Any other
        /// exception propagates to the caller.
        /// </summary>
        public bool CanAssignConnectionInfo()
        {
            if (CurrentInstance != null)
            {
                if (!CurrentInstance.SharingConnection)
                    CurrentInstance.DbInfo = connectionInfoCollControl.CurrentInstance.DatabaseInfo;
                else
                {
                    if (string.IsNullOrEmpty(CurrentInstance.SharedConnectionName))
                    {
                        InfoBox.Show(Messages.PleaseSelectASharedConnection.Text);
                        return false;
                    }

                    // In shared mode the action's DbInfo is replaced by the DbInfo of the document
                    // connection with that name.
                    CurrentInstance.DbInfo = DesignerContext.DocumentContext.DbConnections[
                        CurrentInstance.SharedConnectionName].DbInfo;
                }

                var dbInfo = CurrentInstance.DbInfo;
                try
                {
                    // The connection is opened and disposed at once, only to prove that the
                    // settings work.
                    using (dbInfo.CreateAndOpenConnection(-1L, default(HostConnectionUsage)))
                    {
                    }
                }
                catch (CPException ex)
                {
                    InfoBox.Show(ex.Message);
                    return false;
                }

                // Reached only after a successful test. The DbInfo becomes the last import
                // connection and the default, and it is saved to the recent list.
                DefaultManager.SetLastImportConnection(CurrentInstance.DbInfo);
                DefaultManager.SetDefaultDbInfo(CurrentInstance.DbInfo);
                DefaultManager.SaveDataSourceToMru(CurrentInstance.DbInfo);
                return true;
            }

            return false;
        }
        #endregion


        #region Events

        #region Private Methods

        private void radioButtonSharedConn_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Both radio handlers set the same flag from opposite buttons, so whichever one fires
            // leaves SharingConnection consistent with the checked button.
            CurrentInstance.SharingConnection = radioButtonSharedConn.Checked;
            HandleAvailabilityOfOptions();
        }

        private void radioButtonDbInfo_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            CurrentInstance.SharingConnection = !radioButtonDbInfo.Checked;
            HandleAvailabilityOfOptions();
        }

        private void comboBoxSharedConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Stores the selected name as text; only fires on a user selection because refreshes
            // are filtered out above.
            CurrentInstance.SharedConnectionName = comboBoxSharedConnections.SelectedItem.ToString();
        }


        /// <summary>
		/// This method is called by the constructor to initialize the components in the control.
		/// </summary>
		private void InitializeComponent()
        {
            this.groupBoxTop = new System.Windows.Forms.GroupBox();
            this.comboBoxSharedConnections = new System.Windows.Forms.ComboBox();
            this.radioButtonDbInfo = new System.Windows.Forms.RadioButton();
            this.radioButtonSharedConn = new System.Windows.Forms.RadioButton();
            this.connectionInfoCollControl = new Selmerel.WindowsControls.DataSourceCollectionControlWithOnlyConnectionInfo();
            this.groupBoxTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTop
            // 
            this.groupBoxTop.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxTop.Controls.Add(this.comboBoxSharedConnections);
            this.groupBoxTop.Controls.Add(this.radioButtonDbInfo);
            this.groupBoxTop.Controls.Add(this.radioButtonSharedConn);
            this.groupBoxTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxTop.Location = new System.Drawing.Point(0, 0);
            this.groupBoxTop.Name = "groupBoxTop";
            this.groupBoxTop.Size = new System.Drawing.Size(452, 66);
            this.groupBoxTop.TabIndex = 1;
            this.groupBoxTop.TabStop = false;
            // 
            // comboBoxSharedConnections
            // 
            this.comboBoxSharedConnections.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxSharedConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSharedConnections.FormattingEnabled = true;
            this.comboBoxSharedConnections.Location = new System.Drawing.Point(147, 14);
            this.comboBoxSharedConnections.Name = "comboBoxSharedConnections";
            this.comboBoxSharedConnections.Size = new System.Drawing.Size(293, 21);
            this.comboBoxSharedConnections.TabIndex = 2;
            this.comboBoxSharedConnections.SelectedIndexChanged += new System.EventHandler(this.comboBoxSharedConnections_SelectedIndexChanged);
            // 
            // radioButtonDbInfo
            // 
            this.radioButtonDbInfo.AutoSize = true;
            this.radioButtonDbInfo.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonDbInfo.Location = new System.Drawing.Point(6, 40);
            this.radioButtonDbInfo.Name = "radioButtonDbInfo";
            this.radioButtonDbInfo.Size = new System.Drawing.Size(164, 17);
            this.radioButtonDbInfo.TabIndex = 1;
            this.radioButtonDbInfo.TabStop = true;
            this.radioButtonDbInfo.Text = "Specify Database Information";
            this.radioButtonDbInfo.UseVisualStyleBackColor = false;
            this.radioButtonDbInfo.CheckedChanged += new System.EventHandler(this.radioButtonDbInfo_CheckedChanged);
            // 
            // radioButtonSharedConn
            // 
            this.radioButtonSharedConn.AutoEllipsis = true;
            this.radioButtonSharedConn.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSharedConn.Location = new System.Drawing.Point(6, 14);
            this.radioButtonSharedConn.Name = "radioButtonSharedConn";
            this.radioButtonSharedConn.Size = new System.Drawing.Size(230, 21);
            this.radioButtonSharedConn.TabIndex = 0;
            this.radioButtonSharedConn.TabStop = true;
            this.radioButtonSharedConn.Text = "Use Shared Connection";
            this.radioButtonSharedConn.UseVisualStyleBackColor = false;
            this.radioButtonSharedConn.CheckedChanged += new System.EventHandler(this.radioButtonSharedConn_CheckedChanged);
            // 
            // connectionInfoCollControl
            // 
            this.connectionInfoCollControl.AllowSkinning = true;
            this.connectionInfoCollControl.ApplyControlFormatting = false;
            this.connectionInfoCollControl.AskForDatabaseName = false;
            this.connectionInfoCollControl.DataSourcesVisible = true;
            this.connectionInfoCollControl.DisableProviderTypeCombo = false;
            this.connectionInfoCollControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.connectionInfoCollControl.IsServerConnection = false;
            this.connectionInfoCollControl.Location = new System.Drawing.Point(0, 66);
            this.connectionInfoCollControl.Margin = new System.Windows.Forms.Padding(5);
            this.connectionInfoCollControl.Name = "connectionInfoCollControl";
            this.connectionInfoCollControl.ShowAdditionalAttributes = false;
            this.connectionInfoCollControl.Size = new System.Drawing.Size(452, 387);
            this.connectionInfoCollControl.TabIndex = 0;
            this.connectionInfoCollControl.WhereClause = null;
            //
            // SharedConnectionControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.connectionInfoCollControl);
            this.Controls.Add(this.groupBoxTop);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SharedConnectionControl";
            this.Size = new System.Drawing.Size(452, 453);
            this.groupBoxTop.ResumeLayout(false);
            this.groupBoxTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The base strings are set first, then the two radio captions are replaced with localized
        /// text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            radioButtonSharedConn.Text = Localization.Localizable.Controls.SharedConnectionControl_radioButtonSharedConn_Text;
            radioButtonDbInfo.Text = Localization.Localizable.Controls.SharedConnectionControl_radioButtonDbInfo_Text;
        }

        #endregion

        #endregion
    }
}
