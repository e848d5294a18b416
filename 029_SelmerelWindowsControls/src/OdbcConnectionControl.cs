/*
 * A WinForms user control that edits the ODBC part of a DatabaseInfo in one of three panels: a DSN
 * picker with user id and password, a free-form connection string editor, and a driver-attribute
 * property grid. RefreshView pushes the current info into the controls, and the TextChanged,
 * SelectedIndexChanged and CheckedChanged handlers write user edits back into it. The shared
 * _ChangingProgrammatically flag separates the two directions: each programmatic update sets it
 * first, so the handlers skip writing back. A toolbar is built once, attached to the IDE's bar
 * manager and used to switch panels through the public Make/ClearAnd methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// This ODBC connection control. The control is used inside the ConnectionDialog but is made public for
    /// more visibility inside the solution
    /// </summary>
    public class OdbcConnectionControl : BaseUserControl, IConnectionDbControl
    {

        #region Declerations

        /// <summary>
        /// While true, every UI change handler returns at once without touching DbInfo. Set it
        /// around any code that assigns control values, and clear it afterwards, or user edits stop
        /// reaching the info.
        /// </summary>
        protected bool _ChangingProgrammatically;

        /// <summary>
        /// Passed to the tester form as CheckForDatabase when the test button is clicked.
        /// </summary>
        private bool _AskForDatabaseName = true;
        /// <summary>
        /// Guards OdbcConnectionControlLoad so the toolbar is built and registered with the IDE a
        /// single time even though the load routine runs twice.
        /// </summary>
        private bool _ToolbarBuilt;
        private IContainer components;

        /// <summary>
        /// DatabaseInfo needed to show this control 
        /// </summary>
        private DatabaseInfo _DbInfo = new DatabaseInfo();

        private bool _ShowAdditionalInfo = true;

        public System.Windows.Forms.Button buttonTestConnection;

        private CheckBox checkBoxOverrideDefaultDriverAttributes;

        private ComboControl comboBoxDataSources;

        /// <summary>
        /// group For Connection strings
        /// </summary>
        private GroupBox groupBoxConnectionstring;

        private GroupBox groupBoxUserIdPassword;
        private Label label1;
        private Label label2;
        private Label label3;
        private SelmerelNavigationBarPanel navigationBarPanel;
        public Panel panelConnectionStrings;
        public Panel panelDriverAttributes;
        private Panel panelDriverAttributesHeader;
        public Panel panelDSN;
        public PropertyGrid propertyGridDriverAttributes;
        public ConnectionStringEditor textBoxConnectionString;
        public TextBox textBoxPwd;
        public TextBox textBoxUser;
        private QuaneniaSoftware.UIStudio.Bar.ToolBar toolBar;

        #endregion

        #region Constructor

        /// <summary>
        /// This is the constructor
        /// </summary>
        public OdbcConnectionControl()
        {
            ProviderType = DataProviderType.ODBC;
            // Must precede the load call, which reads comboBoxDataSources and toolBar; before
            // InitializeComponent those fields are null.
            InitializeComponent();
            // The load routine runs both here and again on Load; the combo fill and the toolbar
            // build are guarded against repeating, so the toolbar is built and added to the IDE's
            // toolbar list only once.
            OdbcConnectionControlLoad();
            Load += OdbcConnectionControl_Load;
        }

        private void OdbcConnectionControl_Load(object sender, EventArgs e)
        {
            OdbcConnectionControlLoad();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// It shows the control for only connection string
        /// </summary>
        public bool ShowOnlyConnectionString { get; set; }

        /// <summary>
        /// Database info shown and edited by this control
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            // Creates an empty DatabaseInfo on demand, so callers going through this getter never
            // see null. Code that reads _DbInfo directly does not get this guarantee.
            get
            {
                if (_DbInfo == null)
                    _DbInfo = new DatabaseInfo();
                return _DbInfo;
            }

            // Accepts null; RefreshView then takes its empty branch and clears the text boxes
            // until the getter next creates a fresh info.
            set
            {
                _DbInfo = value;
                RefreshView();
            }
        }

        /// <summary>
        /// The data provider type
        /// </summary>
        public DataProviderType ProviderType { get; set; }

        /// <summary>
        /// Show or not show additional Info
        /// </summary>
        public bool ShowAdditionalInfo
        {
            get { return _ShowAdditionalInfo; }
            set { _ShowAdditionalInfo = value; }
        }

        /// <summary>
        /// The schema is never shown
        /// </summary>
        public bool ShowSchema
        {
            // Always false, and the setter discards any value assigned.
            get { return false; }
            set {  }
        }

        /// <summary>
        /// We do ask for database name
        /// </summary>
        public bool AskForDatabaseName
        {
            get { return _AskForDatabaseName; }
            set { _AskForDatabaseName = value; }
        }

        /// <summary>
        /// The designer Context
        /// </summary>
        public Transfer.DesignerContext DesignerContext { get; set; }
        #endregion

        #region Public Events

        /// <summary>
        /// Raised when a database is selected
        /// </summary>
        public event ConnectionControlEventHandler DatabaseSelected;

        /// <summary>
        /// Raised when the database info is modified
        /// </summary>
        public event ConnectionControlEventHandler DatabaseModified;

        #endregion

        #region Methods

        /// <summary>
        /// Loading the odb control
        /// </summary>
        private void OdbcConnectionControlLoad()
        {
            try
            {
                // In the designer the routine exits before touching IdeManager or the data source
                // list.
                if (DesignMode)
                    return;

                // Filling the combo sets SelectedIndex to -1, which raises SelectedIndexChanged;
                // the flag keeps that from writing to DbInfo.
                _ChangingProgrammatically = true;

                if (comboBoxDataSources.Items.Count == 0)
                    LoadDataSourcesCombo();

                var ide = IdeManager.Instance;

                if (!_ToolbarBuilt)
                {
                    // The builder gets ShowOnlyConnectionString as it stands at the first build;
                    // later changes to that property do not rebuild the toolbar.
                    new OdbcConnectionControlToolbarBuilder
                              {
                                  ShowOnlyConnectionString = ShowOnlyConnectionString,
                                  OdbcConnectionControl = this
                              }.BuildToolbar(toolBar);

                    // Attaches the toolbar to the IDE's bar manager and adds it to the IDE's
                    // toolbar list.
                    toolBar.BarManager = ide.BarManager;
                    ide.ToolBars.Add(toolBar);
                    _ToolbarBuilt = true;
                }
                toolBar.Invalidate();
                // This reset is skipped if an exception other than CPException is thrown, leaving
                // the flag set until the next programmatic change clears it.
                _ChangingProgrammatically = false;
            }
            catch (CPException x)
            {
                // Only CPException is caught here; its message is shown through the error form
                // after the flag is reset. Any other exception propagates to the caller.
                _ChangingProgrammatically = false;
                FormShowError.ShowError(x);
            }

        }

        /// <summary>
        /// Loading Data source combo
        /// </summary>
        private void LoadDataSourcesCombo()
        {
            // The combo is Sorted, so items appear alphabetically whatever order the helper
            // returns them in.
            var datasources = DSNHelper.GetOdbcDataSources();
            comboBoxDataSources.Items.Clear();

            foreach (var dataSource in datasources)
            {
                comboBoxDataSources.Items.Add(dataSource);
            }

            // -1 clears the selection; SelectedIndexChanged then sees a null SelectedItem and
            // returns.
            comboBoxDataSources.SelectedIndex = -1;
        }

        /// <summary>
        /// Refresh Views
        /// </summary>
        private void RefreshView()
        {
            // Brackets the whole refresh so that filling controls from _DbInfo does not echo back
            // into it.
            _ChangingProgrammatically = true;

            if (_DbInfo != null)
            {
                // This writes into the info itself, so a DSN-type info becomes a connection-string
                // info once shown in this mode.
                if (ShowOnlyConnectionString)
                {
                    _DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.ConnectionString;
                }

                if (_DbInfo.OdbcConnectionInfoType == OdbcConnectionInfoType.DSN)
                {
                    // The list of data sources is reloaded on every refresh in DSN mode, not only
                    // when the combo is empty.
                    LoadDataSourcesCombo();

                    // User and password are copied only when the stored source is in the list.
                    // Otherwise no item is selected and the two boxes keep whatever text they
                    // held.
                    if (!string.IsNullOrEmpty(_DbInfo.OdbcDataSource) && comboBoxDataSources.Items.Contains(
                                                             _DbInfo.OdbcDataSource))
                    {
                        comboBoxDataSources.SelectedItem = _DbInfo.OdbcDataSource;
                        textBoxPwd.Text = _DbInfo.Password;
                        textBoxUser.Text = _DbInfo.User;
                    }

                    MakeDsnPanelVisible();
                }
                else
                {
                    // Pairs the stored connection string with the provider's enum name as text,
                    // for the snippet builder.
                    var odbcConnectionString = new Database.OdbcSampleConnectionString
                    {
                        ProviderName = _DbInfo.DataProvider.ToString(),
                        SampleConnectionString = _DbInfo.ConnectionString
                    };

                    // An empty connection string empties the editor, so no text from an earlier
                    // info stays visible.
                    if (!string.IsNullOrEmpty(_DbInfo.ConnectionString))
                    {
                        var builder = new ConnectionStringSnippetBuilder();
                        // The editor is filled through a snippet rather than by assigning Text.
                        textBoxConnectionString.ActivateSnippet(builder.BuildConnectionStringSnippet(odbcConnectionString));
                    }
                    else
                        textBoxConnectionString.Text = string.Empty;

                    MakeCOnnectionStringPanelVisible();
                }

                // The chained assignment sets both the check box and the grid's Enabled from the
                // one stored flag. Its CheckedChanged is ignored because the flag is set.
                checkBoxOverrideDefaultDriverAttributes.Checked =
                    propertyGridDriverAttributes.Enabled = _DbInfo.OverrideDefaultOdbcDriverAttributes;

                // Uses the DbInfo getter; _DbInfo is already non-null in this branch, so no new
                // info is created.
                propertyGridDriverAttributes.SelectedObject = DbInfo.OdbcDriverAttributes;
            }
            else
            {
                textBoxPwd.Text = string.Empty;
                textBoxUser.Text = string.Empty;
                textBoxConnectionString.Text = string.Empty;
                MakeCOnnectionStringPanelVisible();
            }

            _ChangingProgrammatically = false;
        }

        #region Events

        /// <summary>
        /// Raises DatabaseSelected, not a changed event, and only when a handler is attached. The
        /// args carry the validity flag and the current _DbInfo, which may be null.
        /// </summary>
        protected void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            if (DatabaseSelected != null)
            {
                var eventType = new DatabaseInfoEventArgs(isInfoValid);
                eventType.DataBaseInfo = _DbInfo;
                DatabaseSelected(eventType);
            }
        }

        /// <summary>
        /// Same pattern as above for DatabaseModified.
        /// </summary>
        protected void RaiseDatabaseInfoModifiedEvent(bool isInfoValid)
        {
            if (DatabaseModified != null)
            {
                var eventType = new DatabaseInfoEventArgs(isInfoValid);
                eventType.DataBaseInfo = _DbInfo;
                DatabaseModified(eventType);
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Text change for User Id 
        ///     Setting ODBC Connection user Id 
        /// </summary>
        private void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically) return;
            DbInfo.User = textBoxUser.Text;
        }

        /// <summary>
        /// Text Changed Password
        ///     Setting ODBC Password
        /// </summary>
        private void textBoxPwd_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically) return;
            DbInfo.Password = textBoxPwd.Text;
        }

        /// <summary>
        /// Selected index changed for data sources combo
        /// Sets the data source and clears the user id and password
        /// </summary>
        private void comboBoxDataSources_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null SelectedItem occurs when the selection is cleared to -1.
            if (_ChangingProgrammatically || comboBoxDataSources.SelectedItem == null) return;

            // Going through DbInfo guarantees _DbInfo is non-null for the next line.
            DbInfo.OdbcDataSource = comboBoxDataSources.SelectedItem.ToString();
            // A new data source starts with no credentials; the text boxes are cleared under the
            // flag so they do not write the empty values back a second time.
            _DbInfo.User = _DbInfo.Password = string.Empty;
            _ChangingProgrammatically = true;
            textBoxUser.Text = textBoxPwd.Text = string.Empty;
            _ChangingProgrammatically = false;
        }

        /// <summary>
        /// Making the Connection string panel visible
        /// </summary>
        public void MakeCOnnectionStringPanelVisible()
        {
            // Unlike the other switch methods, this one does not invalidate the toolbar.
            panelDSN.Visible = false;
            panelDriverAttributes.Visible = false;
            SetUpPanelLocation(panelConnectionStrings);
        }

        /// <summary>
        /// Reset the datbase Info
        /// View will Aways be connecetion string view because we are resetting the DB info
        /// </summary>
        public void ClearAndMakeConnectionStringPanel()
        {
            // Resets everything tied to DSN mode in the info, then clears the matching controls
            // with the flag set.
            _DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.ConnectionString;
            _DbInfo.OdbcDataSource = string.Empty;
            _DbInfo.User = _DbInfo.Password = string.Empty;
            _ChangingProgrammatically = true;
            textBoxUser.Text = textBoxPwd.Text = string.Empty;
            comboBoxDataSources.SelectedIndex = -1;
            _ChangingProgrammatically = false;

            MakeCOnnectionStringPanelVisible();
            toolBar.Invalidate(true);
        }

        /// <summary>
        /// Making the DSN panel visible
        /// </summary>
        private void MakeDsnPanelVisible()
        {
            panelConnectionStrings.Visible = false;
            panelDriverAttributes.Visible = false;
            SetUpPanelLocation(panelDSN);
        }

        /// <summary>
        /// Reseting the Database Info
        /// </summary>
        public void ClearAndMakeDsnPanelVisible()
        {
            // Only the connection string is cleared; the data source, user and password stay in
            // the info.
            _DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.DSN;
            _DbInfo.ConnectionString = string.Empty;
            _ChangingProgrammatically = true;
            textBoxConnectionString.Text = string.Empty;
            _ChangingProgrammatically = false;
            MakeDsnPanelVisible();
            toolBar.Invalidate(true);
        }

        /// <summary>
        /// Making driver Attributes panel visible
        /// </summary>
        public void MakeDriverAttributesPanelVisible()
        {
            panelConnectionStrings.Visible = false;
            panelDSN.Visible = false;
            SetUpPanelLocation(panelDriverAttributes);
            toolBar.Invalidate(true);
        }

        /// <summary>
        /// Setting up for SetupPanelLocation Visible/Invisible
        /// </summary>
        private void SetUpPanelLocation(Panel currentPanel)
        {
            // Dock Top is set after Location, so docking decides the panel's final placement
            // within its parent.
            currentPanel.Visible = true;
            currentPanel.Location = new System.Drawing.Point(10, 45);
            currentPanel.BringToFront();
            currentPanel.Dock = DockStyle.Top;
            buttonTestConnection.Visible = true;

            // Branches on the panel's designer Name string, so renaming a panel changes which
            // branch runs. With the designer sizes in the DSN case, textBoxPwd.Right is 210 + 322
            // = 532 and the button width is 162, so the button's x is 370 and its y is 5 below the
            // panel's bottom.
            if (currentPanel.Name == "panelDSN")
                buttonTestConnection.Location = new System.Drawing.Point(textBoxPwd.Right - buttonTestConnection.Width,
                                                          currentPanel.Bottom + 5);
            else if (currentPanel.Name == "panelConnectionStrings")
                buttonTestConnection.Location = new System.Drawing.Point(currentPanel.Right - (buttonTestConnection.Width + 2),
                                                          currentPanel.Bottom + 5);
            else
                buttonTestConnection.Visible = false;
        }

        /// <summary>
        /// Opens the tester form for the current database info
        /// </summary>
        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            // The form shows modally, owned by this control. It receives DbInfo through the
            // getter, so an empty info is created if none is set.
            var testerForm = new DataSourceTesterForm
                             {
                                 CheckForDatabase = AskForDatabaseName,
                                 DatabaseInfo = DbInfo
                             };

            testerForm.ShowDialog(this);
        }

        /// <summary>
        /// Text change for textBox
        /// Setting ODBC Connection 
        /// string 
        /// </summary>
        private void textBoxConnectionString_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically) return;
            // Leading and trailing whitespace is dropped from the stored value only; the editor
            // text is left as typed.
            DbInfo.ConnectionString = textBoxConnectionString.Text.Trim();
        }

        /// <summary>
        /// Chaned when overide odbc driver attributes
        /// </summary>
        private void checkBoxOverrideDefaultDriverAttributes_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically) return;
            // The grid is enabled only while overriding is on, and the info's flag is kept equal
            // to the check box.
            propertyGridDriverAttributes.Enabled =
                DbInfo.OverrideDefaultOdbcDriverAttributes = checkBoxOverrideDefaultDriverAttributes.Checked;
        }

        #endregion

        #endregion

        #region Localization

        protected override void LocalizeStrings()
        {
            // Runs after the base localization. It replaces the designer's default texts,
            // including the editor's batch terminator token, which starts as ";".
            base.LocalizeStrings();

            buttonTestConnection.Text = Localizable.Controls.OdbcConnectionControl_buttonTestConnection_Text;
            label2.Text = Localizable.Controls.OdbcConnectionControl_label2_Text;
            label3.Text = Localizable.Controls.OdbcConnectionControl_label3_Text;
            navigationBarPanel.Text = Localizable.Controls.OdbcConnectionControl_navigationBarPanel_Text;
            groupBoxConnectionstring.Text = Localizable.Controls.OdbcConnectionControl_groupBoxConnectionstring_Text;
            textBoxConnectionString.BatchTerminatorToken = Localizable.Controls.OdbcConnectionControl_textBoxConnectionString_BatchTerminatorToken;
            checkBoxOverrideDefaultDriverAttributes.Text = Localizable.Controls.OdbcConnectionControl_checkBoxOverrideDefaultDriverAttributes_Text;
            toolBar.Text = Localizable.Controls.OdbcConnectionControl_toolBar_Text;
            label1.Text = Localizable.Controls.OdbcConnectionControl_label1_Text;
            groupBoxUserIdPassword.Text = Localizable.Controls.OdbcConnectionControl_groupBoxUserIdPassword_Text;
        }

        #endregion

        /// <summary>
        /// Remove components if we are disposing
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose; the base call always
            // follows.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the toolbar, the test button and the three panels all sit inside
        /// navigationBarPanel, and only one panel is shown at a time. The combo is a DropDownList,
        /// so only listed sources can be chosen, and the property grid starts disabled. The event
        /// handlers are wired here, before the constructor's load call.
        /// </summary>
        private void InitializeComponent()
        {
            QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer renderer1 = new QuaneniaSoftware.UIStudio.NavigationBar.MetroLightNavigationBarRenderer();
            Selmerel.IDE.NewMetroLightBarRenderer renderer2 = new Selmerel.IDE.NewMetroLightBarRenderer();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.comboBoxDataSources = new Selmerel.WindowsControls.ComboControl();
            this.panelDSN = new System.Windows.Forms.Panel();
            this.groupBoxUserIdPassword = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.navigationBarPanel = new Selmerel.IDE.SelmerelNavigationBarPanel();
            this.panelConnectionStrings = new System.Windows.Forms.Panel();
            this.groupBoxConnectionstring = new System.Windows.Forms.GroupBox();
            this.textBoxConnectionString = new Selmerel.WindowsControls.ConnectionStringEditor();
            this.panelDriverAttributes = new System.Windows.Forms.Panel();
            this.propertyGridDriverAttributes = new System.Windows.Forms.PropertyGrid();
            this.panelDriverAttributesHeader = new System.Windows.Forms.Panel();
            this.checkBoxOverrideDefaultDriverAttributes = new System.Windows.Forms.CheckBox();
            this.toolBar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
            this.panelDSN.SuspendLayout();
            this.groupBoxUserIdPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            this.panelConnectionStrings.SuspendLayout();
            this.groupBoxConnectionstring.SuspendLayout();
            this.panelDriverAttributes.SuspendLayout();
            this.panelDriverAttributesHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.BackColor = System.Drawing.SystemColors.Window;
            this.buttonTestConnection.Location = new System.Drawing.Point(586, 775);
            this.buttonTestConnection.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(162, 35);
            this.buttonTestConnection.TabIndex = 23;
            this.buttonTestConnection.Text = "Test Connection...";
            this.buttonTestConnection.UseVisualStyleBackColor = false;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(8, 35);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 26);
            this.label2.TabIndex = 16;
            this.label2.Text = "User Id:";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.label3.Location = new System.Drawing.Point(8, 77);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(140, 26);
            this.label3.TabIndex = 18;
            this.label3.Text = "Password:";
            // 
            // textBoxPwd
            // 
            this.textBoxPwd.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxPwd.Location = new System.Drawing.Point(210, 74);
            this.textBoxPwd.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxPwd.Name = "textBoxPwd";
            this.textBoxPwd.PasswordChar = '*';
            this.textBoxPwd.Size = new System.Drawing.Size(322, 26);
            this.textBoxPwd.TabIndex = 19;
            this.textBoxPwd.TextChanged += new System.EventHandler(this.textBoxPwd_TextChanged);
            // 
            // textBoxUser
            // 
            this.textBoxUser.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxUser.Location = new System.Drawing.Point(210, 31);
            this.textBoxUser.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(322, 26);
            this.textBoxUser.TabIndex = 17;
            this.textBoxUser.TextChanged += new System.EventHandler(this.textBoxUser_TextChanged);
            // 
            // comboBoxDataSources
            // 
            this.comboBoxDataSources.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.comboBoxDataSources.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxDataSources.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxDataSources.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDataSources.FormattingEnabled = true;
            this.comboBoxDataSources.Location = new System.Drawing.Point(219, 23);
            this.comboBoxDataSources.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboBoxDataSources.Name = "comboBoxDataSources";
            this.comboBoxDataSources.Size = new System.Drawing.Size(322, 28);
            this.comboBoxDataSources.Sorted = true;
            this.comboBoxDataSources.TabIndex = 25;
            this.comboBoxDataSources.SelectedIndexChanged += new System.EventHandler(this.comboBoxDataSources_SelectedIndexChanged);
            // 
            // panelDSN
            // 
            this.panelDSN.BackColor = System.Drawing.SystemColors.Window;
            this.panelDSN.Controls.Add(this.groupBoxUserIdPassword);
            this.panelDSN.Controls.Add(this.label1);
            this.panelDSN.Controls.Add(this.comboBoxDataSources);
            this.panelDSN.Location = new System.Drawing.Point(27, 46);
            this.panelDSN.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelDSN.Name = "panelDSN";
            this.panelDSN.Size = new System.Drawing.Size(726, 198);
            this.panelDSN.TabIndex = 27;
            // 
            // groupBoxUserIdPassword
            // 
            this.groupBoxUserIdPassword.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxUserIdPassword.Controls.Add(this.label2);
            this.groupBoxUserIdPassword.Controls.Add(this.label3);
            this.groupBoxUserIdPassword.Controls.Add(this.textBoxPwd);
            this.groupBoxUserIdPassword.Controls.Add(this.textBoxUser);
            this.groupBoxUserIdPassword.Location = new System.Drawing.Point(9, 77);
            this.groupBoxUserIdPassword.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxUserIdPassword.Name = "groupBoxUserIdPassword";
            this.groupBoxUserIdPassword.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxUserIdPassword.Size = new System.Drawing.Size(633, 117);
            this.groupBoxUserIdPassword.TabIndex = 27;
            this.groupBoxUserIdPassword.TabStop = false;
            this.groupBoxUserIdPassword.Text = "Specify user id and password, if this data source requires one to connect ";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(16, 28);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 26);
            this.label1.TabIndex = 26;
            this.label1.Text = "Data Source:";
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = System.Drawing.SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.buttonTestConnection);
            this.navigationBarPanel.Controls.Add(this.panelConnectionStrings);
            this.navigationBarPanel.Controls.Add(this.panelDriverAttributes);
            this.navigationBarPanel.Controls.Add(this.toolBar);
            this.navigationBarPanel.Controls.Add(this.panelDSN);
            this.navigationBarPanel.Location = new System.Drawing.Point(4, 32);
            this.navigationBarPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.navigationBarPanel.Name = "navigationBarPanel";
            renderer1.NavigationBarBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer1.NavigationBarHeaderBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            renderer1.NavigationBarHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            renderer1.NavigationBarHeaderPadding = 7;
            renderer1.NavigationBarPanelBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            renderer1.NavigationBarSplitterBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            renderer1.NavigationBarSplitterDecorationBackBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            renderer1.NavigationBarSplitterDecorationForeBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(225, 234, 240));
            renderer1.NavigationBarSubHeaderBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer1.NavigationBarSubHeaderFont = new System.Drawing.Font("Segoe UI", 9F);
            renderer1.NavigationPaneDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.White);
            renderer1.NavigationPaneDefaultButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer1.NavigationPaneDefaultButtonFont = new System.Drawing.Font("Segoe UI", 9F);
            this.navigationBarPanel.Renderer = renderer1;
            this.navigationBarPanel.Size = new System.Drawing.Size(759, 335);
            this.navigationBarPanel.TabIndex = 2;
            this.navigationBarPanel.Text = "``";
            // 
            // panelConnectionStrings
            // 
            this.panelConnectionStrings.BackColor = System.Drawing.SystemColors.Window;
            this.panelConnectionStrings.Controls.Add(this.groupBoxConnectionstring);
            this.panelConnectionStrings.Location = new System.Drawing.Point(27, 254);
            this.panelConnectionStrings.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelConnectionStrings.Name = "panelConnectionStrings";
            this.panelConnectionStrings.Size = new System.Drawing.Size(726, 238);
            this.panelConnectionStrings.TabIndex = 29;
            // 
            // groupBoxConnectionstring
            // 
            this.groupBoxConnectionstring.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxConnectionstring.Controls.Add(this.textBoxConnectionString);
            this.groupBoxConnectionstring.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxConnectionstring.Location = new System.Drawing.Point(0, 0);
            this.groupBoxConnectionstring.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxConnectionstring.Name = "groupBoxConnectionstring";
            this.groupBoxConnectionstring.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.groupBoxConnectionstring.Size = new System.Drawing.Size(726, 238);
            this.groupBoxConnectionstring.TabIndex = 1;
            this.groupBoxConnectionstring.TabStop = false;
            this.groupBoxConnectionstring.Text = "Specify the connection string";
            // 
            // textBoxConnectionString
            // 
            this.textBoxConnectionString.AllowSkinning = true;
            this.textBoxConnectionString.ApplyControlFormatting = false;
            this.textBoxConnectionString.AutoScroll = true;
            this.textBoxConnectionString.BackColor = System.Drawing.Color.White;
            this.textBoxConnectionString.BatchTerminatorToken = ";";
            this.textBoxConnectionString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxConnectionString.EditorManager = null;
            this.textBoxConnectionString.Encoding = null;
            this.textBoxConnectionString.FilePath = null;
            this.textBoxConnectionString.FileTypes = Selmerel.Core.FileTypes.None;
            this.textBoxConnectionString.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.textBoxConnectionString.IsDirty = false;
            this.textBoxConnectionString.LineLength = 0;
            this.textBoxConnectionString.Location = new System.Drawing.Point(4, 24);
            this.textBoxConnectionString.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxConnectionString.Name = "textBoxConnectionString";
            this.textBoxConnectionString.ReadOnly = false;
            this.textBoxConnectionString.ShowSyntaxHighlighting = true;
            this.textBoxConnectionString.Size = new System.Drawing.Size(718, 209);
            this.textBoxConnectionString.TabIndex = 0;
            this.textBoxConnectionString.TextChanged += new System.EventHandler(this.textBoxConnectionString_TextChanged);
            // 
            // panelDriverAttributes
            // 
            this.panelDriverAttributes.BackColor = System.Drawing.SystemColors.Window;
            this.panelDriverAttributes.Controls.Add(this.propertyGridDriverAttributes);
            this.panelDriverAttributes.Controls.Add(this.panelDriverAttributesHeader);
            this.panelDriverAttributes.Location = new System.Drawing.Point(32, 138);
            this.panelDriverAttributes.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelDriverAttributes.Name = "panelDriverAttributes";
            this.panelDriverAttributes.Size = new System.Drawing.Size(717, 265);
            this.panelDriverAttributes.TabIndex = 28;
            // 
            // propertyGridDriverAttributes
            // 
            this.propertyGridDriverAttributes.BackColor = System.Drawing.SystemColors.Window;
            this.propertyGridDriverAttributes.CategoryForeColor = System.Drawing.Color.DarkGray;
            this.propertyGridDriverAttributes.CommandsBackColor = System.Drawing.SystemColors.Window;
            this.propertyGridDriverAttributes.CommandsForeColor = System.Drawing.Color.DarkGray;
            this.propertyGridDriverAttributes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridDriverAttributes.Enabled = false;
            this.propertyGridDriverAttributes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.propertyGridDriverAttributes.HelpBackColor = System.Drawing.SystemColors.Window;
            this.propertyGridDriverAttributes.HelpForeColor = System.Drawing.Color.DarkGray;
            this.propertyGridDriverAttributes.Location = new System.Drawing.Point(0, 35);
            this.propertyGridDriverAttributes.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.propertyGridDriverAttributes.Name = "propertyGridDriverAttributes";
            this.propertyGridDriverAttributes.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridDriverAttributes.Size = new System.Drawing.Size(717, 230);
            this.propertyGridDriverAttributes.TabIndex = 0;
            this.propertyGridDriverAttributes.ToolbarVisible = false;
            // 
            // panelDriverAttributesHeader
            // 
            this.panelDriverAttributesHeader.BackColor = System.Drawing.SystemColors.Window;
            this.panelDriverAttributesHeader.Controls.Add(this.checkBoxOverrideDefaultDriverAttributes);
            this.panelDriverAttributesHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelDriverAttributesHeader.Location = new System.Drawing.Point(0, 0);
            this.panelDriverAttributesHeader.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panelDriverAttributesHeader.Name = "panelDriverAttributesHeader";
            this.panelDriverAttributesHeader.Size = new System.Drawing.Size(717, 35);
            this.panelDriverAttributesHeader.TabIndex = 1;
            // 
            // checkBoxOverrideDefaultDriverAttributes
            // 
            this.checkBoxOverrideDefaultDriverAttributes.AutoSize = true;
            this.checkBoxOverrideDefaultDriverAttributes.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxOverrideDefaultDriverAttributes.Location = new System.Drawing.Point(4, 6);
            this.checkBoxOverrideDefaultDriverAttributes.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxOverrideDefaultDriverAttributes.Name = "checkBoxOverrideDefaultDriverAttributes";
            this.checkBoxOverrideDefaultDriverAttributes.Size = new System.Drawing.Size(263, 24);
            this.checkBoxOverrideDefaultDriverAttributes.TabIndex = 2;
            this.checkBoxOverrideDefaultDriverAttributes.Text = "Override default Driver attributes";
            this.checkBoxOverrideDefaultDriverAttributes.UseVisualStyleBackColor = false;
            this.checkBoxOverrideDefaultDriverAttributes.CheckedChanged += new System.EventHandler(this.checkBoxOverrideDefaultDriverAttributes_CheckedChanged);
            // 
            // toolBar
            // 
            this.toolBar.BackColor = System.Drawing.SystemColors.Window;
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBar.Location = new System.Drawing.Point(1, 1);
            this.toolBar.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.toolBar.Name = "toolBar";
            renderer2.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            renderer2.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            renderer2.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            renderer2.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
            renderer2.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
            renderer2.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
            renderer2.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            renderer2.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            renderer2.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            renderer2.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            renderer2.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            renderer2.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder((QuaneniaSoftware.Drawing.SimpleBorderStyle)3, System.Drawing.Color.FromArgb(213, 218, 223));
            renderer2.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            renderer2.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            renderer2.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            renderer2.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            renderer2.ToolBarImageMargin = 5;
            this.toolBar.Renderer = renderer2;
            this.toolBar.Size = new System.Drawing.Size(757, 30);
            this.toolBar.TabIndex = 2;
            this.toolBar.Text = "toolBar1";
            // 
            // OdbcConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = false;
            this.Controls.Add(this.navigationBarPanel);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "OdbcConnectionControl";
            this.Size = new System.Drawing.Size(777, 383);
            this.panelDSN.ResumeLayout(false);
            this.groupBoxUserIdPassword.ResumeLayout(false);
            this.groupBoxUserIdPassword.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            this.panelConnectionStrings.ResumeLayout(false);
            this.groupBoxConnectionstring.ResumeLayout(false);
            this.panelDriverAttributes.ResumeLayout(false);
            this.panelDriverAttributesHeader.ResumeLayout(false);
            this.panelDriverAttributesHeader.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
