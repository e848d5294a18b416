/*
 * Shows a database connection dialog in which the user either picks a named shared connection from
 * the designer context or enters connection details in an embedded connection-info control, to
 * which most properties forward. On Load it reads recent connections for MruTag, then applies the
 * shared-connection layout. The radio buttons and combo box keep SharingConnection and
 * SharedConnectionName up to date, and HandleAvailabilityOfOptions and ConnectShared read those
 * two values. Pressing OK either copies the chosen shared connection into CurrentInstance or tests
 * the entered connection. It then records the result under MruTag before the base handler closes
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
    public class FormConnectionColl : OKCancelDialogForm
    {
        /// <summary>
        /// Passed as the second argument to TestConnection when OK is pressed; starts false.
        /// </summary>
        private bool _CheckForDatabaseWhenTesting = false;
        /// <summary>
        /// Key for reading recent items in LoadRecentItems and saving them in AddtoMRUItemList;
        /// null or empty turns both off.
        /// </summary>
        private string _MruTag;
        private bool _ShowSharedConnections;
        /// <summary>
        /// Source of DocumentContext.DbConnections, which fills the combo and supplies the DbInfo
        /// that ConnectShared copies; the setter also hands it to the embedded control.
        /// </summary>
        private DesignerContext _DesignerContext;
        private System.ComponentModel.IContainer components = null;
        private RadioButton radioButtonSharedConn;
        private RadioButton radioButtonDbInfo;
        private ComboBox comboBoxSharedConnections;
        private GroupBox groupBoxTop;
        /// <summary>
        /// Holds the actual data source state; CurrentInstance, DataSources, RecentItems and most
        /// other public properties read and write through it.
        /// </summary>
        private DataSourceCollectionControlWithOnlyConnectionInfo dataSourceCollectionControlWithOnlyConnectionInfo;

        /// <summary>
        /// Indicates whether testing connection is necessary before closing the form
        /// </summary>
        private bool _TestConnectionBeforeClosing = true;
        /// <summary>
        /// indicates whether the Button to test the connection should be shown
        /// </summary>
        private bool _ShowTestConnectionButton = true;
        /// <summary>
        /// Default Constructor
        /// </summary>
        public FormConnectionColl()
        {
            InitializeComponent();
            // Recent items are loaded on Load rather than here, so MruTag and the provider filter
            // can be set after construction and still take effect.
            Load += FormConnectionColl_Load;           
        }

        private void FormConnectionColl_Load(object sender, EventArgs e)
        {
            // Runs first because it reads the embedded control's DataProviderTypeFilter, which
            // callers set before showing the form.
            LoadRecentItems();
            HandleVisibilityOfTestConnection();
            HandleVisibilityOfSharedConnections();
        }


        /// <summary>
        /// Check for database existence while testing the connection by default
        /// </summary>
        public bool CheckForDatabaseWhenTesting
        {
            get { return _CheckForDatabaseWhenTesting; }
            set { _CheckForDatabaseWhenTesting = value; }
        }

        /// <summary>
        /// Indicates whether connection needs to be tested before closing the form
        /// </summary>
        public bool TestConnectionBeforeClosing
        {
            get { return _TestConnectionBeforeClosing; }
            set { _TestConnectionBeforeClosing = value; }
        }

        /// <summary>
        /// Gets or Sets whether show test connection button will be visible or not
        /// </summary>
        public bool ShowTestConnectionButton
        {
            get { return _ShowTestConnectionButton; }
            set { _ShowTestConnectionButton = value; }
        }

        /// <summary>
        /// Gets or sets weather the form will ask for database name upon selection
        /// of existing database that not have any table name associated with them
        /// </summary>
        public bool AskForDatabaseName
        {
            get
            {
                return dataSourceCollectionControlWithOnlyConnectionInfo.AskForDatabaseName;
            }
            set
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.AskForDatabaseName = value;
            }
        }
        /// <summary>
        /// Holds the previously used data sources
        /// </summary>
        public List<DataSource> DataSources
        {
            get
            {
                return dataSourceCollectionControlWithOnlyConnectionInfo.DataSources;
            }
            set
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.DataSources = value;
            }
        }

        /// <summary>
        /// Our personalizer system is now using this property to load data sources
        /// from settings
        /// </summary>
        public List<DataSource> RecentItems
        {
            get
            {
                return dataSourceCollectionControlWithOnlyConnectionInfo.RecentlyUsed;
            }
            set
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.RecentlyUsed = value;
            }
        }

        /// <summary>
        /// Use to load and save recent database connections. Recent items are 
        /// retrieved by using a specified MRU tag and new items can be added 
        /// for the same tag during runtime. Since each item is added with the 
        /// same tag, these items will be available for that tag the next time 
        /// application is launched.
        /// </summary>
        public string MruTag
        {
            get { return _MruTag; }
            set { _MruTag = value; }
        }

        /// <summary>
        /// If true, this form will also allow selection of pre-existing shared connections available in the designer context
        /// </summary>
        public bool ShowSharedConnections
        {
            get { return _ShowSharedConnections; }
            set
            {
                // In design mode the assignment is dropped and the layout is left alone, so the
                // field keeps its previous value.
                if (DesignMode)
                {
                    return;
                }

                _ShowSharedConnections = value;
                // Runs on every assignment as well as on Load, so the layout follows the latest
                // value.
                HandleVisibilityOfSharedConnections();
            }
        }

        /// <summary>
        /// indicates whether an exiting connection is being shared or a new connection is being established
        /// </summary>
        public bool SharingConnection { get; set; }

        /// <summary>
        /// Name of the connection being shared
        /// </summary>
        public string SharedConnectionName { get; set; }


        public DesignerContext DesignerContext
        {
            get
            {
                return _DesignerContext;
            }
            set
            {
                // A null assignment is ignored, so both this form and the embedded control keep
                // the previous context.
                if (value == null) return;
                _DesignerContext = value;
                dataSourceCollectionControlWithOnlyConnectionInfo.DesignerContext = _DesignerContext;
            }
        }

        /// <summary>
        /// Loads the list of recent connections using the provided MruTag
        /// If provided MruTag is null then this method exits without loading wrong information
        /// </summary>
        public void LoadRecentItems()
        {
            // With no tag, RecentItems is left exactly as it was.
            if (string.IsNullOrEmpty(MruTag)) return;

            var dataProviderTypeFilter = dataSourceCollectionControlWithOnlyConnectionInfo.DataProviderTypeFilter;

            // An empty or null filter gets the unfiltered overload; otherwise the filter list is
            // passed through to RetrieveMru.
            if (dataProviderTypeFilter == null || dataProviderTypeFilter.Count == 0)
            {
                RecentItems = DataSourcePersonalizer.RetrieveMru(MruTag);
            }
            else
            {
                RecentItems = DataSourcePersonalizer.RetrieveMru(MruTag, dataProviderTypeFilter);
            }
        }

        /// <summary>
        /// Use to synchronize DataSources collection with Data Source Repository in Selmerel
        /// </summary>
        /// <remarks>DataSources property of the connection info control gets updated</remarks>
        public void LoadDataSourcesFromRepository()
        {
            dataSourceCollectionControlWithOnlyConnectionInfo.LoadDataSourcesFromRepository();
        }

        /// <summary>
        /// Gets or sets the current instance of data source
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public DataSource CurrentInstance
        {
            get
            {
                return dataSourceCollectionControlWithOnlyConnectionInfo.CurrentInstance;
            }
            set
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.CurrentInstance = value;
                // Reapplies the shared/entered layout from SharingConnection, so set
                // SharingConnection and SharedConnectionName before CurrentInstance. The name is
                // only preselected if the combo already holds it, which needs FillCombo to have
                // run.
                HandleAvailabilityOfOptions();
            }
        }

        /// <summary>
        /// Gets or sets whether the panel with schema browser buttons will visible or not.
        /// </summary>
        public bool ShowSchema
        {
            get { return this.dataSourceCollectionControlWithOnlyConnectionInfo.ShowSchema; }
            set { this.dataSourceCollectionControlWithOnlyConnectionInfo.ShowSchema = value; }
        }

        public bool UseTransaction { get; set; }

        /// <summary>
        /// Gets or sets whether the controls with additional attributes will visible or not.
        /// </summary>
        public bool ShowAdditionalAttributes
        {
            get { return dataSourceCollectionControlWithOnlyConnectionInfo.ShowAdditionalAttributes; }
            set { dataSourceCollectionControlWithOnlyConnectionInfo.ShowAdditionalAttributes = value; }
        }

        /// <summary>
        /// Gets or sets the name of the data source
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string DataSourceName
        {
            get
            {
                return dataSourceCollectionControlWithOnlyConnectionInfo.DataSourceName;
            }
            set
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.DataSourceName = value;
            }
        }

        /// <summary>
        /// Sets a data provider filter for connection dialog form.
        /// </summary>
        public List<DataProviderType> DataProviderTypeFilter
        {
            set { dataSourceCollectionControlWithOnlyConnectionInfo.DataProviderTypeFilter = value; }
        }

        /// <summary>
        /// Gets or sets the state of the combo box with providers list.
        /// </summary>
        public bool DisableProviderTypeCombo
        {
            get { return dataSourceCollectionControlWithOnlyConnectionInfo.DisableProviderTypeCombo; }
            set { dataSourceCollectionControlWithOnlyConnectionInfo.DisableProviderTypeCombo = value; }
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // When testing is required, a missing shared selection or a failed test stops the
            // dialog from closing. When testing is off, the dialog closes whether or not a shared
            // name was chosen.
            if (TestConnectionBeforeClosing)
            {
                if (ShowSharedConnections && radioButtonSharedConn.Checked)
                {
                    // A null item or one whose text is empty counts as no selection.
                    if(comboBoxSharedConnections.SelectedItem == null || string.IsNullOrEmpty(comboBoxSharedConnections.SelectedItem.ToString()))
                    {
                        InfoBox.Show(Localizable.Messages.PleaseSelectASharedConnection.Text);
                        // Resetting DialogResult to None keeps the dialog open after this early
                        // return.
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // ConnectShared looks up SharedConnectionName, which the combo's
                    // SelectedIndexChanged handler keeps in step with the selection.
                    ConnectShared();
                }
                else
                {
                    string errMessage = string.Empty;

                    // TestConnection reports failure by returning false and filling errMessage,
                    // which is then formatted into the message shown to the user.
                    if (!dataSourceCollectionControlWithOnlyConnectionInfo.TestConnection(out errMessage, CheckForDatabaseWhenTesting))
                    {
                        InfoBox.ShowMessage(this, string.Format(Localizable.Messages.ErrorConnectingToDataSource_P0.Text, errMessage));
                        DialogResult = DialogResult.None;
                        return;
                    }
                }
            }
            else if (ShowSharedConnections && radioButtonSharedConn.Checked && comboBoxSharedConnections.SelectedItem != null)
            {
                ConnectShared();
            }

            // Reached only on the accepting paths, so the MRU list is updated before the base
            // handler closes the form.
            AddtoMRUItemList();
            base.bitmapButtonOK_Click(sender, e);
        }

        private void ConnectShared()
        {
            // Builds a DatabaseInfo from the shared entry's DbInfo, labels it with the shared
            // name, and carries over the current TableInfo and CreateNewTable. This way the table
            // selection survives switching to the shared connection.
            var dbInfo = new DatabaseInfo(DesignerContext.DocumentContext.DbConnections[SharedConnectionName].DbInfo)
            {
                FriendlyName = SharedConnectionName,
                SharedConnectionName = SharedConnectionName,
                TableInfo = CurrentInstance.DatabaseInfo.TableInfo,
                CreateNewTable = CurrentInstance.DatabaseInfo.CreateNewTable
            };

            // Replaces only the DatabaseInfo on the existing CurrentInstance object; the data
            // source itself stays the same.
            CurrentInstance.DatabaseInfo = dbInfo;
        }

        /// <summary>
        /// Adds new item to the stored user recently used connection item list for this dialog form
        /// </summary>
        private void AddtoMRUItemList()
        {
            if (string.IsNullOrEmpty(MruTag)) return;

            if (CurrentInstance != null)
            {
                // Saves the whole data source under the tag, then records its DatabaseInfo as the
                // default for the same tag.
                DataSourcePersonalizer.SaveMru(MruTag, CurrentInstance);

                DefaultManager.SetDefaultDbInfo(MruTag, CurrentInstance.DatabaseInfo);
            }
        }

        private void bitmapButtonTestConnection_Click(object sender, EventArgs e)
        {
            // Opens the tester modeless with Show, so this dialog stays usable while it is open.
            DataSourceTesterForm dstf = new DataSourceTesterForm() { DatabaseInfo = CurrentInstance.DatabaseInfo };
            dstf.Show(this);
        }

        private void HandleVisibilityOfTestConnection()
        {
        }

        public DbConnectionTester ConnectionTester
        {
            get { return dataSourceCollectionControlWithOnlyConnectionInfo.ConnectionTester; }
            set { dataSourceCollectionControlWithOnlyConnectionInfo.ConnectionTester = value; }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            radioButtonDbInfo.Text = Localizable.Controls.FormConnectionColl_lblSpecifyDatabaseInfo_Text;
            radioButtonSharedConn.Text = Localizable.Controls.FormConnectionColl_lblSharedConnection_Text;
            Text = Localizable.Controls.FormConnectionColl_Text;

            // Runs after the texts are localized, because the button widths are measured from
            // those texts.
            AdjustButtonSize();
        }

        private void HandleAvailabilityOfOptions()
        {
            // Entered-details mode shows the embedded control and disables the combo; shared mode
            // does the reverse and tries to preselect the stored name.
            if (!SharingConnection)
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.Visible = true;
                comboBoxSharedConnections.Enabled = false;
            }
            else
            {
                dataSourceCollectionControlWithOnlyConnectionInfo.Visible = false;
                comboBoxSharedConnections.Enabled = true;

                // The name is selected only if the combo lists it; otherwise the current selection
                // is left as it is.
                if (!string.IsNullOrEmpty(SharedConnectionName) && comboBoxSharedConnections.Items.Contains(SharedConnectionName))
                {
                    comboBoxSharedConnections.SelectedItem = SharedConnectionName;
                }
            }
        }        

        void HandleVisibilityOfSharedConnections()
        {
            // The embedded control's list of data sources is hidden every time this runs,
            // whichever mode is active.
            dataSourceCollectionControlWithOnlyConnectionInfo.DataSourcesVisible = false;

            if (!ShowSharedConnections)
            {
                groupBoxTop.Visible = false;
                // Runs on each call made while ShowSharedConnections is false, shrinking the
                // hidden box by 81 pixels each time.
                groupBoxTop.Height -= 81;                
            }

            // If these assignments change Checked, the CheckedChanged handlers run. They refill
            // the combo and apply HandleAvailabilityOfOptions for the chosen mode.
            radioButtonSharedConn.Checked = SharingConnection;
            radioButtonDbInfo.Checked = !SharingConnection;
        }

        void FillCombo()
        {
            try
            {
                // Without a context the combo keeps whatever items it already has.
                if (DesignerContext == null) return;

                // Refilled from the dictionary keys on each call, so the list matches the current
                // document connections and the old selection is dropped.
                comboBoxSharedConnections.Items.Clear();

                foreach (string name in DesignerContext.DocumentContext.DbConnections.Keys)
                {
                    comboBoxSharedConnections.Items.Add(name);
                }
            }
            catch (TransferException exception)
            {
                // Only TransferException is reported here; any other exception propagates to the
                // caller.
                InfoBox.ShowMessage(this, exception.Message);
            }
        }

        private void radioButtonSharedConn_CheckedChanged(object sender, EventArgs e)
        {
            // Fires on both checking and unchecking, so FillCombo runs in either case.
            SharingConnection = radioButtonSharedConn.Checked;

            FillCombo();

            HandleAvailabilityOfOptions();
        }

        private void radioButtonDbInfo_CheckedChanged(object sender, EventArgs e)
        {
            SharingConnection = !radioButtonDbInfo.Checked;

            HandleAvailabilityOfOptions();
        }

        private void comboBoxSharedConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No selection gives a null SharedConnectionName.
            SharedConnectionName = (comboBoxSharedConnections?.SelectedItem)?.ToString();
        }

        private void AdjustButtonSize()
        {
            using (var g = CreateGraphics())
            {
                // Measures both button texts and keeps the wider size. For example, widths of 20.5
                // and 38.2 give 38.2.
                var size = (from item in new List<SizeF> { g.MeasureString(bitmapButtonOK.Text, bitmapButtonOK.Font), g.MeasureString(bitmapButtonCancel.Text, bitmapButtonCancel.Font) } 
                            orderby item.Width descending 
                            select item).First();

                // Adds a fixed 27 pixels to the text width. In the example, 38.2 becomes 65.2.
                size.Width = size.Width + 27;

                // The cast truncates, so 65.2 becomes 65, and both buttons get that same width.
                var width = (int)size.Width;

                bitmapButtonOK.Width = width;
                bitmapButtonCancel.Width = width;
            }
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.radioButtonSharedConn = new System.Windows.Forms.RadioButton();
            this.radioButtonDbInfo = new System.Windows.Forms.RadioButton();
            this.comboBoxSharedConnections = new System.Windows.Forms.ComboBox();
            this.groupBoxTop = new System.Windows.Forms.GroupBox();
            this.dataSourceCollectionControlWithOnlyConnectionInfo = new Selmerel.WindowsControls.DataSourceCollectionControlWithOnlyConnectionInfo();
            this.panelBody.SuspendLayout();
            this.groupBoxTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.dataSourceCollectionControlWithOnlyConnectionInfo);
            this.panelBody.Location = new System.Drawing.Point(0, 66);
            this.panelBody.Margin = new System.Windows.Forms.Padding(4);
            this.panelBody.Size = new System.Drawing.Size(480, 414);
            // 
            // radioButtonSharedConn
            // 
            this.radioButtonSharedConn.AutoEllipsis = true;
            this.radioButtonSharedConn.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSharedConn.Location = new System.Drawing.Point(6, 14);
            this.radioButtonSharedConn.Name = "radioButtonSharedConn";
            this.radioButtonSharedConn.Size = new System.Drawing.Size(138, 20);
            this.radioButtonSharedConn.TabIndex = 0;
            this.radioButtonSharedConn.TabStop = true;
            this.radioButtonSharedConn.Text = "Use Shared Connection";
            this.radioButtonSharedConn.UseVisualStyleBackColor = false;
            this.radioButtonSharedConn.CheckedChanged += new System.EventHandler(this.radioButtonSharedConn_CheckedChanged);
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
            // comboBoxSharedConnections
            // 
            this.comboBoxSharedConnections.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxSharedConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSharedConnections.FormattingEnabled = true;
            this.comboBoxSharedConnections.Location = new System.Drawing.Point(150, 13);
            this.comboBoxSharedConnections.Name = "comboBoxSharedConnections";
            this.comboBoxSharedConnections.Size = new System.Drawing.Size(293, 21);
            this.comboBoxSharedConnections.TabIndex = 2;
            this.comboBoxSharedConnections.SelectedIndexChanged += new System.EventHandler(this.comboBoxSharedConnections_SelectedIndexChanged);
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
            this.groupBoxTop.Size = new System.Drawing.Size(480, 66);
            this.groupBoxTop.TabIndex = 4;
            this.groupBoxTop.TabStop = false;
            // 
            // dataSourceCollectionControlWithOnlyConnectionInfo
            // 
            this.dataSourceCollectionControlWithOnlyConnectionInfo.AllowSkinning = true;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.ApplyControlFormatting = false;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.AskForDatabaseName = false;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.DataSourcesVisible = true;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.DisableProviderTypeCombo = false;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.IsServerConnection = false;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.Location = new System.Drawing.Point(0, 0);
            this.dataSourceCollectionControlWithOnlyConnectionInfo.Margin = new System.Windows.Forms.Padding(5);
            this.dataSourceCollectionControlWithOnlyConnectionInfo.Name = "dataSourceCollectionControlWithOnlyConnectionInfo";
            this.dataSourceCollectionControlWithOnlyConnectionInfo.ShowAdditionalAttributes = false;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.Size = new System.Drawing.Size(480, 414);
            this.dataSourceCollectionControlWithOnlyConnectionInfo.TabIndex = 0;
            this.dataSourceCollectionControlWithOnlyConnectionInfo.WhereClause = null;
            // 
            // FormConnectionColl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 503);
            this.Controls.Add(this.groupBoxTop);
            this.helpProvider.SetHelpKeyword(this, "Database_Connection_Information.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "FormConnectionColl";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Database Connection";
            this.Controls.SetChildIndex(this.groupBoxTop, 0);
            this.Controls.SetChildIndex(this.panelBody, 0);
            this.panelBody.ResumeLayout(false);
            this.groupBoxTop.ResumeLayout(false);
            this.groupBoxTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
