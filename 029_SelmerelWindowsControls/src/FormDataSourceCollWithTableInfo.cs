using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Dialog that edits a data source along with its table details. On OK it can test the
    /// connection and records the data source under MruTag.
    /// </summary>
    public class FormDataSourceCollWithTableInfo : OKCancelDialogForm
    {
        private System.ComponentModel.IContainer components = null;
        protected DataSourceCollWithTableInfo dataSourceCollWithTableInfo;
        protected BitmapButton bitmapButtonTestConnection;
        /// <summary>
        /// indicates whether the Button to test the connection should be shown
        /// </summary>
        private bool _ShowTestConnectionButton = true;

        /// <summary>
        /// Indicates whether connection needs to be tested before closing the form
        /// </summary>
        private bool _TestConnectionBeforeClosing = true;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public FormDataSourceCollWithTableInfo()
        {
            InitializeComponent();
            Load += FormDataSourceCollWithTableInfo_Load;
        }

        /// <summary>
        /// Indicates whether connection will be tested before closing the form
        /// </summary>
        public bool TestConnectionBeforeClosing
        {
            get { return _TestConnectionBeforeClosing; }
            set { _TestConnectionBeforeClosing = value; }
        }
        
        /// <summary>
        /// Holds the previously used data sources
        /// </summary>
        public List<DataSource>  DataSources
        {
            get
            {
                return dataSourceCollWithTableInfo.DataSources;
            }
            set
            {
                dataSourceCollWithTableInfo.DataSources = value;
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
                return dataSourceCollWithTableInfo.RecentlyUsed;
            }
            set
            {
                dataSourceCollWithTableInfo.RecentlyUsed = value;
            }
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
        /// Use to load and save recent database connections. Recent items are 
        /// retrieved by using a specified MRU tag and new items can be added 
        /// for the same tag during runtime. Since each item is added with the 
        /// same tag, these items will be available for that tag the next time 
        /// application is launched.
        /// </summary>
        public string MruTag { get; set; }


        /// <summary>
        /// Gets or sets the current instance of data source
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public DataSource CurrentInstance
        {
            get
            {
                // The designer also reads these properties; returning null and ignoring writes
                // keeps it from touching the inner control or serializing its runtime values.
                if (DesignMode) return null;
                return dataSourceCollWithTableInfo.CurrentInstance;
            }
            set
            {
                if (DesignMode) return;
                dataSourceCollWithTableInfo.CurrentInstance = value;
            }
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
                if (DesignMode) return null;
                return dataSourceCollWithTableInfo.DataSourceName;
            }
            set
            {
                if (DesignMode) return;
                dataSourceCollWithTableInfo.DataSourceName = value;
            }
        }

        /// <summary>
        /// Gets or sets the state of the control (with source button etc.).
        /// </summary>
        /// <remarks>
        /// See the documentation of TableControlUsage enumeration for more
        /// information on usage possibilities.
        /// </remarks>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public TableControlUsage TableControlUsage
        {
            get
            {
                return dataSourceCollWithTableInfo.TableControlUsage;
            }
            set
            {
                dataSourceCollWithTableInfo.TableControlUsage = value;
            }
        }

        /// <summary>
        /// Gets or sets the available table type options.
        /// </summary>
        /// <example>
        /// dataSourceCollWithTableInfo.TableObjectTypes = TableObjectTypes.Query;
        /// </example>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public TableObjectTypes TableObjectTypes
        {
            get
            {
                return dataSourceCollWithTableInfo.TableObjectTypes;
            }
            set
            {
                dataSourceCollWithTableInfo.TableObjectTypes = value;
            }
        }

        /// <summary>
        /// Sets a data provider filter for connection dialog form.
        /// </summary>
        public List<DataProviderType> DataProviderTypeFilter
        {
            set { dataSourceCollWithTableInfo.DataProviderTypeFilter = value; }
        }

        /// <summary>
        /// Gets or sets the state of the combo box with providers list.
        /// </summary>
        public bool DisableProviderTypeCombo
        {
            get { return dataSourceCollWithTableInfo.DisableProviderTypeCombo; }
            set { dataSourceCollWithTableInfo.DisableProviderTypeCombo = value; }
        }

        /// <summary>
        /// Sets whether the panel with schema browser buttons will be visible.
        /// </summary>
        public bool ShwSchema
        {
            set { this.dataSourceCollWithTableInfo.ShowSchema = value; }
        }

        /// <summary>
        /// Gets or sets whether the controls with additional attributes will visible or not.
        /// </summary>
        public bool ShowAdditionalAttributes
        {
            get { return dataSourceCollWithTableInfo.ShowAdditionalAttributes; }
            set { dataSourceCollWithTableInfo.ShowAdditionalAttributes = value; }
        }

        private void FormDataSourceCollWithTableInfo_Load(object sender, EventArgs e)
        {
            // Recent items and persisted settings are not available while the form is shown in the
            // Visual Studio designer.
            if (DesignMode) return;
            LoadRecentItems();
            HandleVisibilityOfTestConnection();
        }


        /// <summary>
        /// Loads the list of recent connections using the provided MruTag
        /// If provided MruTag is null then this method exits without loading wrong information
        /// </summary>
        public void LoadRecentItems()
        {
            if (string.IsNullOrEmpty(MruTag)) return;

            List<DataProviderType> dataProviderTypes = dataSourceCollWithTableInfo.DataProviderTypeFilter;

            // An empty filter list counts as no filter, so every stored recent item is loaded.
            if (dataProviderTypes == null || dataProviderTypes.Count == 0)
            {
                RecentItems = DataSourcePersonalizer.RetrieveMru(MruTag);
            }
            else
            {
                RecentItems = DataSourcePersonalizer.RetrieveMru(MruTag, dataProviderTypes);
            }
        }

        /// <summary>
        /// Use to synchronize DataSources collection with Data Source Repository in Selmerel
        /// </summary>
        /// <remarks>DataSources property of DataSourceCollWithTableInfo gets updated</remarks>
        public void LoadDataSourcesFromRepository()
        {
            dataSourceCollWithTableInfo.LoadDataSourcesFromRepository();
        }

        /// <summary>
        /// refreshes the table-info view on assigning new data-source i.e.
        /// sometimes clicking the OK button just calls Close method, thus 
        /// the structure of table info previously selected is retained.
        /// </summary>
        public virtual void RefreshView()
        {
            dataSourceCollWithTableInfo.RefreshView();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (TestConnectionBeforeClosing)
            {
                string errMessage;
                if (!dataSourceCollWithTableInfo.TestConnection(out errMessage, false))
                {
                    // On a failed test the user chooses: No keeps the dialog open for corrections,
                    // Yes closes with Cancel so callers discard the values and nothing is added to
                    // the recent list.
                    if (InfoBox.ShowYesNo(this,
                        string.Format(Localizable.Messages.ConnectionInformationIsInvalid_FollowingErrorWasEncounteredWhileValidatingTheConnectionnP0nDoYouWishToCloseTheFormWithoutSavingTheInformation.Text, errMessage)) == DialogResult.No)
                    {
                        DialogResult = DialogResult.None;
                        return;
                    }
                    // Returning here skips the base OK handler, so the form closes only through
                    // the Cancel result set on this line.
                    DialogResult = DialogResult.Cancel;
                    return;
                }
            }
            // Only connections that passed the test, or were not tested, reach the recent list.
            // Unlike FormConnectionColl, no default connection info is stored here.
            AddtoMRUItemList();
            base.bitmapButtonOK_Click(sender, e);

        }

        /// <summary>
        /// Adds new item to the stored user recently used connection item list for this dialog form
        /// </summary>
        private void AddtoMRUItemList()
        {
            if (string.IsNullOrEmpty(MruTag)) return;

            if (CurrentInstance != null)
            {
                DataSourcePersonalizer.SaveMru(MruTag, CurrentInstance);
            }
        }

        private void bitmapButtonTestConnection_Click(object sender, EventArgs e)
        {
            if (CurrentInstance == null) return;
            DataSourceTesterForm dstf = new DataSourceTesterForm() { DatabaseInfo = CurrentInstance.DatabaseInfo };
            // Shown modally, unlike FormConnectionColl, so the data source cannot be edited while
            // the test window is open.
            dstf.ShowDialog(this);
        }

        private void HandleVisibilityOfTestConnection()
        {
            // Applied on Load, so ShowTestConnectionButton has to be set before the form is shown
            // to take effect.
            this.bitmapButtonTestConnection.Visible = ShowTestConnectionButton;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.bitmapButtonTestConnection.Text = Localizable.Controls.FormDataSourceCollWithTableInfo_bitmapButtonTestConnection_Text;
            Text = Localizable.Controls.FormDataSourceCollWithTableInfo_Text;
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            this.dataSourceCollWithTableInfo = new Selmerel.WindowsControls.DataSourceCollWithTableInfo();
            this.bitmapButtonTestConnection = new Selmerel.WindowsControls.BitmapButton();
            this.panelBody.SuspendLayout();
            this.panelBotom.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.Location = new System.Drawing.Point(341, 0);
            this.bitmapButtonOK.Size = new System.Drawing.Size(70, 23);
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Location = new System.Drawing.Point(411, 0);
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.dataSourceCollWithTableInfo);
            this.panelBody.Size = new System.Drawing.Size(481, 402);
            // 
            // panelBotom
            // 
            this.panelBotom.Controls.Add(this.bitmapButtonTestConnection);
            this.panelBotom.Location = new System.Drawing.Point(0, 402);
            this.panelBotom.Size = new System.Drawing.Size(481, 23);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonCancel, 0);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonTestConnection, 0);
            this.panelBotom.Controls.SetChildIndex(this.bitmapButtonOK, 0);
            // 
            // dataSourceCollWithTableInfo
            // 
            this.dataSourceCollWithTableInfo.DisableProviderTypeCombo = false;
            this.dataSourceCollWithTableInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataSourceCollWithTableInfo.Location = new System.Drawing.Point(0, 0);
            this.dataSourceCollWithTableInfo.Name = "dataSourceCollWithTableInfo";
            this.dataSourceCollWithTableInfo.ShowAdditionalAttributes = false;
            this.dataSourceCollWithTableInfo.Size = new System.Drawing.Size(481, 402);
            this.dataSourceCollWithTableInfo.TabIndex = 0;
            this.dataSourceCollWithTableInfo.TableControlUsage = Selmerel.WindowsControls.TableControlUsage.PickExisting;
            this.dataSourceCollWithTableInfo.WhereClause = null;
            // 
            // bitmapButtonTestConnection
            // 
            this.bitmapButtonTestConnection.DisabledImage = "";
            this.bitmapButtonTestConnection.Image = "";
            this.bitmapButtonTestConnection.Location = new System.Drawing.Point(232, 0);
            this.bitmapButtonTestConnection.Name = "bitmapButtonTestConnection";
            this.bitmapButtonTestConnection.Size = new System.Drawing.Size(109, 23);
            this.bitmapButtonTestConnection.TabIndex = 32;
            this.bitmapButtonTestConnection.Text = "Test Connection";
            this.bitmapButtonTestConnection.UseVisualStyleBackColor = true;
            this.bitmapButtonTestConnection.Click += new System.EventHandler(this.bitmapButtonTestConnection_Click);
            // 
            // FormDataSourceCollWithTableInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 425);
            this.helpProvider.SetHelpKeyword(this, "Database_Connection_Information.htm");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormDataSourceCollWithTableInfo";
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "- <New>";
            this.panelBody.ResumeLayout(false);
            this.panelBotom.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        
        #endregion
    }
}
