/*
 * Lets the user pick a data source from a recently-used combo or an all-sources combo, or tick a
 * checkbox to enter connection details by hand, and shows the chosen source's DatabaseInfo in a
 * details control hosted in the body panel. A derived class supplies that details control in
 * dbInfoControl through AddDetailsControl during construction. The Load handler then adds it to
 * panelBody and calls AddDelegates. Choosing from either combo, or ticking the checkbox, ends by
 * assigning CurrentInstance, whose setter runs RefreshInstance to push the DatabaseInfo into the
 * details control and bring the combos and checkbox in line. The _ModifiedByRefresh flag marks
 * checkbox changes made by code so the checkbox handler ignores them, and the base
 * EnableConnectionInfoControl, AddDelegates and Show/Disable properties throw unless a derived
 * class overrides them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace  Selmerel.WindowsControls
{
	/// <summary>
	/// The control contains all the required controls for making
	/// changes to the selcted Data Source
	/// </summary>
	public class DataSourceCollectionControl : BaseUserControl
    {
        /// <summary>
        /// Backs DataSources; the all-sources combo is rebuilt from it on each assignment and again
        /// on Load.
        /// </summary>
        private List<DataSource> _DataSources = new List<DataSource>();
        /// <summary>
        /// Backs RecentlyUsed; entries whose provider is outside DataProviderTypeFilter are skipped
        /// when the recent combo is filled.
        /// </summary>
        private List<DataSource> _RecentlyUsed = new List<DataSource>();

        public DataSourceCollectionControl()
        {
            InitializeComponent();

            // In the designer none of the runtime wiring runs, so no details control is created.
            if (DesignMode)
                return;

            // Runs before Load so dbInfoControl is set by the time the Load handler adds it to
            // panelBody and ConnectionTester or RefreshInstance cast it.
            AddDetailsControl();
            this.Load += new EventHandler(DataSourceCollectionControl_Load);
            // The backing field starts at true, so this assignment passes the equality check,
            // hides the checkbox and all-sources combo and ticks the checkbox.
            DataSourcesVisible = false;
        }

        /// <summary>
        /// Gets or sets the data sources listed in the data source combo.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DataSource> DataSources
        {
            get { return _DataSources; }
            set
            {
                // The list is held by reference; edits made to it later appear in the combo only
                // after the next assignment or Load.
                _DataSources = value;
                PopulateAllDataSourcesCombo();
            }
        }

        /// <summary>
        /// When connection control goes invisible ConnectionTester is
        /// not set to the DatabaseInfoControl. Set this property 
        /// should you need to create a Database Information Control
        /// externally. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DbConnectionTester ConnectionTester
        {
            // Both accessors cast dbInfoControl to ConnectionInfoControl, so they need a details
            // control of that type to be in place.
            get { return ((ConnectionInfoControl)dbInfoControl).ConnectionTester; }
            set { ((ConnectionInfoControl)dbInfoControl).ConnectionTester = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DataSource> RecentlyUsed
        {
            get { return _RecentlyUsed; }
            set
            {
                // Filtered by the DataProviderTypeFilter in force at this moment, so set the
                // filter first; changing the filter later does not refill this combo.
                _RecentlyUsed = value;
                PopulateRecentDataSourcesCombo();
            }
        }
        private bool _DataSourcesVisible = true;


        /// <summary>
        /// Indicates if the control displays list of datasource. If set to falst it only shows
        /// informatoin to be specified by the user.
        /// </summary>
        public bool DataSourcesVisible
        {
            get { return _DataSourcesVisible; }
            set
            {
                if (DesignMode)
                    return;

                // Skipping an unchanged value keeps a repeated false from ticking the checkbox
                // again.
                if (_DataSourcesVisible == value)
                    return;

                _DataSourcesVisible = value;

                checkBoxSpecify.Visible = value;
                comboBoxDataSource.Visible = value;
                // The all-sources label is hidden for either value.
                labelAll.Visible = false;

                if (!value)
                {
                    // With the flag set, ticking the checkbox here does not create a fresh
                    // instance or clear the combos.
                    _ModifiedByRefresh = true;
                    checkBoxSpecify.Checked = true;
                    _ModifiedByRefresh = false;
                }
            }
        }

        public bool IsServerConnection { get; set; }

       

        /// <summary>
        /// SetPanelHeight
        /// </summary>
        public int SetPanelHeight
        {
            set
            {
                // At the designer height of 29 only the recent row (y 2 to 23) shows; the
                // all-sources combo spans y 31 to 52 and the checkbox y 53 to 70, so about 71 or
                // more reveals them. RefreshInstance also adds this height to the scroll minimum.
                panelTop.Height = value;
            }
        }

        public void LoadDataSourcesFromRepository()
        {
        }
        private DataSource _CurrentInstance;

        /// <summary>
        /// Gets or sets the selected DataSource.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataSource CurrentInstance
        {
            get
            {
                if (DesignMode)
                    return new DataSource();

                return _CurrentInstance;
            }
            set
            {
                if (DesignMode)
                    return;

                // A null value is replaced by an empty DataSource, so after any assignment the
                // getter returns non-null; before the first assignment the field is still null.
                _CurrentInstance = value;
                if (value == null)
                    _CurrentInstance = new DataSource();

                // Pushes the new instance into the details control and brings the combos and
                // checkbox in line with it.
                RefreshInstance();
            }
        }

        /// <summary>
        /// Contains a reference to a Data Pipeline Context. Used to resolve variables and other
        /// objects.
        /// </summary>
        public DesignerContext DesignerContext { get; set; }

        /// <summary>
        /// Returns DataSourceName Name for Selected DataSource.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataSourceName
        {
            get
            {
                if (!DesignMode)
                    return CurrentInstance.DatabaseInfo.DataSource;
                return null;
            }
            set
            {
                if (DesignMode)
                    return;

                // Names are matched exactly against each entry's DatabaseInfo.DataSource; an
                // unknown name throws before the selection changes.
                if (GetDataSourceFromName(value) == null)
                    throw new CPException(Localizable.Messages.DatasourceNotFoundInTheRespository.Text);

                // Selecting the item fires comboBoxDataSource_SelectedIndexChanged, which assigns
                // CurrentInstance.
                comboBoxDataSource.SelectedItem = GetDataSourceFromName(value);
                EnableConnectionInfoControl(false);
            }
        }

        /// <summary>
        /// Refresh view for current data source. Must be called explicitly after setting the
        /// Current Instance. No need to be called for new data sources.
        /// </summary>
        public void RefreshView()
        {
            RefreshInstance();
        }


        /// <summary>
        /// Gets or sets WhereClause for loading the collection
        /// </summary>
        public string WhereClause { get; set; }


        /// <summary>
        /// Tests connection for current selected database.
        /// </summary>
        /// <param name="messages">Test messasge set after successful execution</param>
        /// <param name="checkForDatabase">Whether to check if connection points to a valid database or not. Reading
        /// database schema will throw an exception if the target database does not exist for most DBs 
        /// </param>
        /// <returns>True if succesfull else false</returns>
        public virtual bool TestConnection(out string messages, bool checkForDatabase = false)
        {
            // Parts are appended with no separator; the string stays empty when the call succeeds.
            messages = string.Empty;

            if (CurrentInstance == null)
                return false;

            var context = new VerificationContext();
            // Verification runs first, so invalid settings are reported through messages without
            // asking for a provider.
            this.CurrentInstance.DatabaseInfo.Verify(context);

            if (context.Messages.Count > 0)
            {
                foreach (VerificationError val in context.Messages)
                {
                    messages += val.Message;
                }

                return false;
            }

            try
            {
                // Provider creation sits inside the try, so a failure there returns false with the
                // exception text instead of escaping.
                var provider = this.CurrentInstance.DatabaseInfo.GetProvider();

                // Without the database check, obtaining a provider counts as success.
                if (!checkForDatabase)
                    return true;                    

                //read the database to check if the database already
                //exists or not 
                //EN-3256 We need to call GetTables on any Database Connection 
                //to check if we can earn object schema on given database. This sort of check 
                //should be done for any given Database provider
                List<ModelEntity> existingTables = provider?.GetTables(CurrentInstance.DatabaseInfo);

                // A null provider also ends here through the null-conditional call, giving false.
                if (existingTables == null)
                    return false;

                return true;
            }
            catch (Exception exc)
            {
                messages += exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Used by ConvertAll below to turn each boxed enum value into a DataProviderType.
        /// </summary>
        static DataProviderType DataProviderTypeConverter(object input)
        {
            return (DataProviderType) input;
        }


        /// <summary>
        /// A filter for showing data providers in the combo of the connection infor control. This
        /// can be set to a subset of data providers in case we need to restic the user to a few
        /// data providers.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual List<DataProviderType> DataProviderTypeFilter
        {
            get { return _DataProviderTypeFilter; }
            set
            {
                _DataProviderTypeFilter = value;
                // Rebuilds WhereClause to match the new filter; the recent combo is not refilled
                // here.
                SetWhereClause(value);
            }
        }

        /// <summary>
        /// Defaults to every DataProviderType value, so by default nothing is filtered out and
        /// CreateInstance has a first entry to fall back on.
        /// </summary>
        protected List<DataProviderType> _DataProviderTypeFilter =
            EnumProcessor.GetAllValues(typeof (DataProviderType)).Cast<object>()
                .ToList().ConvertAll<DataProviderType>(DataProviderTypeConverter);

        /// <summary>
        /// Get or sets schema value of the underlying ConnectionInfoControl.
        /// </summary>
        public virtual bool ShowSchema
        {
            // Both accessors throw in this class; a derived class has to override the property
            // before it is used.
            get { throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text); }
            set { throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text); }
        }

        /// <summary>
        /// Like ShowSchema, both accessors throw unless overridden.
        /// </summary>
        public virtual bool ShowAdditionalAttributes
        {
            get { throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text); }
            set { throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text); }
        }

        public virtual bool DisableProviderTypeCombo
        {
            get { throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text); }
            set { throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text); }
        }

        #region Protected Members

        /// <summary>
        /// Put logic in this method to enable disable connection information control.
        /// </summary>
        protected virtual void EnableConnectionInfoControl(bool yes)
        {
            // Receives false after a stored source is chosen from the all-sources combo and true
            // after the checkbox is ticked; a recent entry passes true only when it has no data
            // source name.
            throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
        }

        /// <summary>
        /// Call this method to add delegates to the underlying connection information control.
        /// </summary>
        protected virtual void AddDelegates()
        {
            // Load calls this once after placing the details control, so Load throws unless a
            // derived class overrides it.
            throw new Exception(Localizable.Messages.TheMethodOrOperationIsNotImplemented.Text);
        }

        /// <summary>
        /// Call this method to add the connection information control
        /// </summary>
        protected virtual void AddDetailsControl()
        {
        }
		#endregion

        #region Private Members
        /// <summary>
        /// Expected to be set by AddDetailsControl; the Load handler casts it to UserControl, while
        /// RefreshInstance and ConnectionTester cast it to ConnectionInfoControl.
        /// </summary>
        protected IDatabaseInfoControl dbInfoControl = null;
        /// <summary>
        /// True while code changes checkBoxSpecify itself, so the checkbox handler returns without
        /// creating an instance.
        /// </summary>
        protected bool _ModifiedByRefresh;

        private void SetWhereClause(List<DataProviderType> filter)
        {
            // Example: a filter of two values whose enum names are A and B gives DataProviderType
            // in ('A','B'); an empty filter gives DataProviderType in ().
            WhereClause = "DataProviderType in (";

            for (int i = 0; i < filter.Count; i++)
            {
                if (i > 0)
                    WhereClause += ",";

                WhereClause += "'" + EnumProcessor.GetName(typeof (DataProviderType), filter[i]) + "'";
            }

            WhereClause += ")";
        }

        /// <summary>
        /// Linear scan returning the first entry whose DatabaseInfo.DataSource equals the name
        /// exactly, or null when none does.
        /// </summary>
        private object GetDataSourceFromName(string value)
        {
            foreach (DataSource ds in DataSources)
            {
                if (ds.DatabaseInfo.DataSource != value)
                    continue;
                return ds;
            }

            return null;
        }

        protected void dBInfoReplaced(object sender, DatabaseInfoEventArgs e)
        {
            // Nothing to update before any instance has been assigned.
            if (CurrentInstance == null)
                return;

            // Replaces the current instance's DatabaseInfo with the one carried by the event.
            CurrentInstance.DatabaseInfo = e.DataBaseInfo;
        }

        private void ProcessDetailsControl()
        {
            // Called once from Load; the control itself was created in the constructor through
            // AddDetailsControl.
            Control ctrl = dbInfoControl as UserControl;
            this.panelBody.Controls.Add(ctrl);

        }

        private void PopulateAllDataSourcesCombo()
        {
            comboBoxDataSource.Items.Clear();
            // Items are DataSource objects, so the combo shows each one's Name property.
            comboBoxDataSource.DisplayMember = "Name";
            
            // A null list leaves the combo empty rather than throwing.
            if (_DataSources == null)
                return;

            foreach (DataSource ds in _DataSources)
            {
                comboBoxDataSource.Items.Add(ds);
            }
        }

        private void PopulateRecentDataSourcesCombo()
        {
            comboBoxRecent.Items.Clear();

            if (_RecentlyUsed == null)
                return;

            foreach (DataSource ds in _RecentlyUsed)
            {
                // The all-sources combo is filled without this provider check.
                if (!DataProviderTypeFilter.Contains(ds.DatabaseInfo.DataProvider))
                    continue;
                comboBoxRecent.Items.Add(ds);
            }
        }

        private List<DataSource> GetDataSources()
        {
            DataSourcePersister dbPersister = new DataSourcePersister();
            List<DataSource> dbInfos = new List<DataSource>();

            if (DesignMode)
                return dbInfos;

            var list = dbPersister.GetList(null, WhereClause, 0);

            foreach (PersistableBase baseDB in list)
            {
                DataSource dbInfo = dbPersister.Load(baseDB.Id);
                dbInfos.Add(dbInfo);
            }

            return dbInfos;
        }




        protected void RefreshInstance()
        {

            // Held for the whole refresh so the checkbox changes below do not reach
            // checkBoxSpecify_CheckedChanged.
            _ModifiedByRefresh = true;

            // The current DesignerContext is handed over on every refresh, so changing
            // DesignerContext takes effect at the next refresh.
            dbInfoControl.DesignerContext = DesignerContext;

            try
            {
                dbInfoControl.CurrentInstance = CurrentInstance.DatabaseInfo;
            }
            catch (DbProviderException ex)
            {
                // A provider error is shown, then the details control is given null in place of
                // the DatabaseInfo that failed.
                InfoBox.ShowError(ex);
                CurrentInstance.DatabaseInfo = null;
                dbInfoControl.CurrentInstance = CurrentInstance.DatabaseInfo;
            }

            // After this the instance has a DatabaseInfo, though the details control keeps
            // whatever it was given above.
            if (CurrentInstance.DatabaseInfo == null)
                CurrentInstance.DatabaseInfo = new DatabaseInfo();

            // No data source name means hand-entered details, so the checkbox is ticked; otherwise
            // the matching entry is selected, or the selection is cleared when none matches.
            if (String.IsNullOrEmpty(CurrentInstance.DatabaseInfo.DataSource))
                checkBoxSpecify.Checked = true;
            else
                comboBoxDataSource.SelectedItem
                    = GetDataSourceFromName(CurrentInstance.DatabaseInfo.DataSource);

            // Example: a details minimum height of 300 with the top height of 29 gives a scroll
            // minimum of 329 at the current width.
            this.AutoScrollMinSize = new Size(this.Width, ((ConnectionInfoControl)dbInfoControl).MinAutoScrollHeigth + this.panelTop.Height);

            _ModifiedByRefresh = false;
        }

        protected DataSource CreateInstance()
        {
            DataSource dbInstance = new DataSource();
            // A new empty DatabaseInfo that takes only the provider type from the current one;
            // with no current DatabaseInfo it takes the filter's first entry, and an empty filter
            // makes that index throw ArgumentOutOfRangeException.
            dbInstance.DatabaseInfo = new DatabaseInfo();

            if ((CurrentInstance != null) && (CurrentInstance.DatabaseInfo != null))
            {
                dbInstance.DatabaseInfo.DataProvider
                    = CurrentInstance.DatabaseInfo.DataProvider;
            }
            else
            {
                dbInstance.DatabaseInfo.DataProvider = _DataProviderTypeFilter[0];
            }

            return dbInstance;
        }
		#endregion

        private void comboBoxDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxDataSource.SelectedItem != null)
            {
                // Clearing the recent combo first fires its handler, which sets an empty instance;
                // the assignment below then replaces it, so this order leaves the chosen source
                // current.
                comboBoxRecent.SelectedItem = null;
                CurrentInstance = comboBoxDataSource.SelectedItem as DataSource;
                EnableConnectionInfoControl(false);
            }
            else
            {
                // Goes through the setter, which turns null into an empty DataSource.
                CurrentInstance = null;
            }

            // Unticks the checkbox without running its handler, since a stored source or nothing
            // is now chosen.
            _ModifiedByRefresh = true;
            checkBoxSpecify.Checked = false;
            _ModifiedByRefresh = false;

        }

        private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxRecent.SelectedItem != null)
            {
                // Clearing the all-sources combo fires its handler, which resets CurrentInstance
                // and unticks the checkbox before the recent entry is loaded.
                comboBoxDataSource.SelectedItem = null;
                try
                {
                    CurrentInstance = comboBoxRecent.SelectedItem as DataSource;
                    // An entry with a data source name locks the details; one without a name
                    // leaves them editable.
                    EnableConnectionInfoControl(String.IsNullOrEmpty(CurrentInstance.DatabaseInfo.DataSource));
                }
                catch (DbProviderException ex)
                {
                    InfoBox.ShowError(ex);
                    // Clearing the selection re-enters this handler through the else branch,
                    // leaving an empty instance.
                    comboBoxRecent.SelectedItem = null;
                }
            }
            else
            {
                CurrentInstance = null;
            }

        }

        private void DataSourceCollectionControl_Load(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            // Fill the combo, place the details control, wire delegates, then set the combo state
            // from the checkbox; since the constructor ticks the checkbox, the all-sources combo
            // starts disabled.
            PopulateAllDataSourcesCombo();
            ProcessDetailsControl();
            AddDelegates();
            EnableDisbaleCombos(!checkBoxSpecify.Checked);
        }

        private void checkBoxSpecify_CheckedChanged(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            // Ignores changes made by RefreshInstance, the visibility setter and the combo
            // handlers.
            if (_ModifiedByRefresh)
                return;

            if (checkBoxSpecify.Checked)
            {
                EnableDisbaleCombos(false);
                // Clearing both selections fires their handlers before the new instance below is
                // assigned.
                comboBoxDataSource.SelectedItem = null;
                comboBoxRecent.SelectedItem = null;
                // The fresh source keeps the current provider type, as CreateInstance copies it.
                CurrentInstance = CreateInstance();
                EnableConnectionInfoControl(true);
            }
            else
            {
                EnableDisbaleCombos(true);
            }
        }

        private void EnableDisbaleCombos(bool val)
        {
            // Only the all-sources combo is toggled; the recent combo stays enabled.
            comboBoxDataSource.Enabled = val;
        }

        #region Windows Forms Designer

        protected override void LocalizeStrings()
        {
            // The localized texts replace the defaults set in InitializeComponent.
            base.LocalizeStrings();
            labelRecentlyUsed.Text = Localizable.Controls.DataSourceCollectionControl_labelRecentlyUsed_Text;
            labelAll.Text = Localizable.Controls.DataSourceCollectionControl_labelAll_Text;
            checkBoxSpecify.Text = Localizable.Controls.DataSourceCollectionControl_checkBoxSpecify_Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose and only when it
            // exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected System.ComponentModel.IContainer components;


        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelBody;
        private System.Windows.Forms.Label labelRecentlyUsed;
        private System.Windows.Forms.CheckBox checkBoxSpecify;
        protected System.Windows.Forms.ComboBox comboBoxRecent;
        private System.Windows.Forms.Label labelAll;
        protected System.Windows.Forms.ComboBox comboBoxDataSource;

        /// <summary>
        /// panelTop docks to the top at height 29 and panelBody fills the rest; panelBody is added
        /// before panelTop because docking is laid out from the back of the z-order, letting
        /// panelTop claim the top strip first.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.checkBoxSpecify = new System.Windows.Forms.CheckBox();
            this.comboBoxRecent = new System.Windows.Forms.ComboBox();
            this.labelAll = new System.Windows.Forms.Label();
            this.comboBoxDataSource = new System.Windows.Forms.ComboBox();
            this.labelRecentlyUsed = new System.Windows.Forms.Label();
            this.panelBody = new System.Windows.Forms.Panel();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.checkBoxSpecify);
            this.panelTop.Controls.Add(this.comboBoxRecent);
            this.panelTop.Controls.Add(this.labelAll);
            this.panelTop.Controls.Add(this.comboBoxDataSource);
            this.panelTop.Controls.Add(this.labelRecentlyUsed);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Margin = new System.Windows.Forms.Padding(4);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(492, 29);
            this.panelTop.TabIndex = 17;
            // 
            // checkBoxSpecify
            // 
            this.checkBoxSpecify.AutoSize = true;
            this.checkBoxSpecify.Location = new System.Drawing.Point(10, 53);
            this.checkBoxSpecify.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxSpecify.Name = "checkBoxSpecify";
            this.checkBoxSpecify.Size = new System.Drawing.Size(165, 17);
            this.checkBoxSpecify.TabIndex = 8;
            this.checkBoxSpecify.Text = "Specify Database Information";
            this.checkBoxSpecify.UseVisualStyleBackColor = true;
            this.checkBoxSpecify.CheckedChanged += new System.EventHandler(this.checkBoxSpecify_CheckedChanged);
            // 
            // comboBoxRecent
            // 
            this.comboBoxRecent.FormattingEnabled = true;
            this.comboBoxRecent.Location = new System.Drawing.Point(150, 2);
            this.comboBoxRecent.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxRecent.Name = "comboBoxRecent";
            this.comboBoxRecent.Size = new System.Drawing.Size(293, 21);
            this.comboBoxRecent.TabIndex = 7;
            this.comboBoxRecent.SelectedIndexChanged += new System.EventHandler(this.comboBoxRecent_SelectedIndexChanged);
            // 
            // labelAll
            // 
            this.labelAll.AutoEllipsis = true;
            this.labelAll.Location = new System.Drawing.Point(8, 31);
            this.labelAll.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelAll.Name = "labelAll";
            this.labelAll.Size = new System.Drawing.Size(123, 17);
            this.labelAll.TabIndex = 6;
            this.labelAll.Text = "All Data Sources:";
            // 
            // comboBoxDataSource
            // 
            this.comboBoxDataSource.FormattingEnabled = true;
            this.comboBoxDataSource.Location = new System.Drawing.Point(166, 31);
            this.comboBoxDataSource.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxDataSource.Name = "comboBoxDataSource";
            this.comboBoxDataSource.Size = new System.Drawing.Size(293, 21);
            this.comboBoxDataSource.TabIndex = 5;
            this.comboBoxDataSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxDataSource_SelectedIndexChanged);
            // 
            // labelRecentlyUsed
            // 
            this.labelRecentlyUsed.AutoEllipsis = true;
            this.labelRecentlyUsed.Location = new System.Drawing.Point(5, 7);
            this.labelRecentlyUsed.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelRecentlyUsed.Name = "labelRecentlyUsed";
            this.labelRecentlyUsed.Size = new System.Drawing.Size(123, 17);
            this.labelRecentlyUsed.TabIndex = 3;
            this.labelRecentlyUsed.Text = "Recently Used:";
            // 
            // panelBody
            // 
            this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBody.Location = new System.Drawing.Point(0, 29);
            this.panelBody.Margin = new System.Windows.Forms.Padding(4);
            this.panelBody.Name = "panelBody";
            this.panelBody.Size = new System.Drawing.Size(492, 400);
            this.panelBody.TabIndex = 18;
            // 
            // DataSourceCollectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBody);
            this.Controls.Add(this.panelTop);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DataSourceCollectionControl";
            this.Size = new System.Drawing.Size(492, 430);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
