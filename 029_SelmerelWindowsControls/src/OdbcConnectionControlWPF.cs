/*
 * A WPF control that edits an ODBC connection held in a DatabaseInfo object. The user can pick a
 * system DSN with user and password, type or snippet-fill a connection string, or edit driver
 * attributes in a property grid. Only one of the three panels is visible at a time. Input handlers
 * copy what the user types into DbInfo. Assigning DbInfo does the reverse through RefreshView, and
 * the shared _ChangingProgrammatically flag stops those programmatic writes from echoing back into
 * DbInfo. On load the control fills the DSN list and builds its toolbar once through
 * OdbcConnectionControlToolbarBuilderWPF, whose commands call back into the panel-switching
 * methods here.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Database;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.WindowsControls
{
    public partial class OdbcConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        /// <summary>
        /// Set around every programmatic write to the inputs; each input handler returns early
        /// while it is true, so filling the UI from DbInfo never writes back into it.
        /// </summary>
        protected bool _ChangingProgrammatically;
        DatabaseInfo _DbInfo = new DatabaseInfo();
        /// <summary>
        /// WPF raises Loaded again whenever the control re-enters a visual tree, so this keeps the
        /// toolbar from being filled twice.
        /// </summary>
        bool _toolbarBuilt;

        public bool ShowAdditionalInfo { get; set; } = true;

        public bool AskForDatabaseName { get; set; } = true;

        public OdbcConnectionControlWPF()
        {
            InitializeComponent();

            ProviderType = DataProviderType.ODBC;
            propertyGridDriverAttributes.propertyGrid.Height = 250;
            propertyGridDriverAttributes.propertyGrid.FontFamily = new System.Windows.Media.FontFamily("Microsoft Sans Serif");
            textBoxConnectionString.SqlEditor.Height = 200;

            // The connection string editor and the DSN combo are hooked up here; their handlers
            // below store the input in DbInfo.
            textBoxConnectionString.SqlEditor.TextChanged += new EventHandler(textBoxConnectionString_TextChanged);
            comboBoxDataSources.SelectionChanged += new SelectionChangedEventHandler(comboBoxDataSources_SelectedIndexChanged);
            Loaded += OdbcConnectionControl_Load;
        }

        public bool ShowOnlyConnectionString { get; set; }

        void OdbcConnectionControl_Load(object sender, EventArgs e)
        {
            OdbcConnectionControlLoad();
        }

        /// <summary>
        /// Runs with the guard flag set, so filling the combo does not touch DbInfo. A CPException
        /// clears the flag and is shown in an error dialog instead of propagating.
        /// </summary>
        private void OdbcConnectionControlLoad()
        {
            try
            {
                // In the designer no data sources are read and no toolbar is built.
                if (DesignMode) return;

                _ChangingProgrammatically = true;

                // The combo is filled only if still empty; RefreshView reloads it on its own for
                // DSN mode.
                if (comboBoxDataSources.Items.Count == 0) LoadDataSourcesCombo();
                IIdeManager ideManager = IdeManager.Instance;
                // A new builder is created on every load, but it is used only on the first one.
                var builder = new OdbcConnectionControlToolbarBuilderWPF
                {
                    ShowOnlyConnectionString = this.ShowOnlyConnectionString,

                    odbcConnectionControl = this
                };

                if (!_toolbarBuilt)
                {
                    builder.BuildToolbar(_toolBar);
                    _toolbarBuilt = true;
                }

                _toolBar.Invalidate();
                _ChangingProgrammatically = false;
            }
            catch (CPException ex)
            {
                _ChangingProgrammatically = false;
                FormShowErrorWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Replaces the combo items with the current DSN names and leaves nothing selected; callers
        /// set the guard flag, and the selection handler also ignores a null selection.
        /// </summary>
        void LoadDataSourcesCombo()
        {

            List<string> dsnList = DSNHelper.GetOdbcDataSources();
            comboBoxDataSources.Items.Clear();

            foreach (string s in dsnList)
            {
                comboBoxDataSources.Items.Add(s);
            }
            comboBoxDataSources.SelectedIndex = -1;
        }

        /// <summary>
        /// Pushes _DbInfo into the UI under the guard flag and shows the panel that matches its
        /// connection type. A null _DbInfo clears the inputs and shows the connection string panel.
        /// </summary>
        void RefreshView()
        {
            _ChangingProgrammatically = true;

            if (_DbInfo != null)
            {
                // This writes into the assigned DbInfo object itself, so a connection-string-only
                // control turns any DSN setting it is given into connection-string mode.
                if (ShowOnlyConnectionString)
                    _DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.ConnectionString;

                if (_DbInfo.OdbcConnectionInfoType == OdbcConnectionInfoType.DSN)
                {
                    LoadDataSourcesCombo();

                    // A saved DSN is selected, and its user and password filled in, only if that
                    // name is still among the installed data sources; otherwise the combo stays
                    // empty.
                    if (!string.IsNullOrEmpty(_DbInfo.OdbcDataSource) &&
                        comboBoxDataSources.Items.Contains(_DbInfo.OdbcDataSource))
                    {
                        comboBoxDataSources.SelectedItem = _DbInfo.OdbcDataSource;

                        textBoxPwd.Password = _DbInfo.Password;
                        textBoxUser.Text = _DbInfo.User;

                    }
                    MakeDsnPanelVisible();
                }
                else
                {
                    OdbcSampleConnectionString connection;
                    // The stored string is wrapped as a sample named after the data provider so
                    // the snippet builder can turn it into an editable snippet in the editor.
                    connection = new OdbcSampleConnectionString { ProviderName = _DbInfo.DataProvider.ToString(), SampleConnectionString = _DbInfo.ConnectionString };
                    if (!string.IsNullOrEmpty(_DbInfo.ConnectionString))
                    {
                        ConnectionStringSnippetBuilderWPF builder = new ConnectionStringSnippetBuilderWPF();
                        var snippet = builder.BuildConnectionStringSnippet(connection);
                        this.textBoxConnectionString.SqlEditor.ActivateSnippet(snippet);
                    }
                    else
                        textBoxConnectionString.SqlEditor.Text = string.Empty;
                    MakeCOnnectionStringPanelVisible();
                }

                // The checkbox and the property grid's enabled state both follow
                // OverrideDefaultOdbcDriverAttributes, and the grid is pointed at the current
                // driver attributes.
                checkBoxOverrideDefaultDriverAttributes.IsChecked = (propertyGridDriverAttributes.IsEnabled = _DbInfo.OverrideDefaultOdbcDriverAttributes);
                propertyGridDriverAttributes.propertyGrid.DataObject = DbInfo.OdbcDriverAttributes;
            }
            else
            {
                textBoxPwd.Password = string.Empty;
                textBoxUser.Text = string.Empty;
                textBoxConnectionString.SqlEditor.Text = string.Empty;
                MakeCOnnectionStringPanelVisible();
            }
            _ChangingProgrammatically = false;
        }

        /// <summary>
        /// Notifies DatabaseSelected subscribers, passing the validity flag and this control's
        /// current _DbInfo; with no subscribers nothing happens.
        /// </summary>
        protected void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            if (DatabaseSelected != null)
            {
                DatabaseInfoEventArgs eventArgs;
                eventArgs = new DatabaseInfoEventArgs(isInfoValid);
                eventArgs.DataBaseInfo = this._DbInfo;

                DatabaseSelected(eventArgs);
            }
        }

        /// <summary>
        /// Same as the selected event but for DatabaseModified.
        /// </summary>
        protected void RaiseDatabaseInfoModifiedEvent(bool isInfoValid)
        {
            if (DatabaseModified != null)
            {
                DatabaseInfoEventArgs eventArgs;
                eventArgs = new DatabaseInfoEventArgs(isInfoValid);
                eventArgs.DataBaseInfo = this._DbInfo;

                DatabaseModified(eventArgs);
            }
        }

        private void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (this._ChangingProgrammatically) return;

            this.DbInfo.User = this.textBoxUser.Text;
        }

        private void textBoxPwd_TextChanged(object sender, EventArgs e)
        {
            if (this._ChangingProgrammatically) return;

            this.DbInfo.Password = textBoxPwd.Password;
        }

        /// <summary>
        /// A user selection stores the DSN name and clears user and password both in DbInfo and in
        /// the inputs, so credentials never carry over from another DSN.
        /// </summary>
        private void comboBoxDataSources_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._ChangingProgrammatically || this.comboBoxDataSources.SelectedItem == null) return;

            this.DbInfo.OdbcDataSource = this.comboBoxDataSources.SelectedItem.ToString();
            this._DbInfo.User = this._DbInfo.Password = string.Empty;

            // The inputs are cleared under the guard so their handlers do not write the empty
            // values a second time.
            _ChangingProgrammatically = true;
            textBoxUser.Text = textBoxPwd.Password = string.Empty;
            _ChangingProgrammatically = false;
        }

        public void MakeCOnnectionStringPanelVisible()
        {
            panelDSN.Visibility = Visibility.Collapsed;
            panelDriverAttributes.Visibility = Visibility.Collapsed;

            SetUpPanelLocation(this.panelConnectionStrings);
        }


        /// <summary>
        /// Switches DbInfo to connection-string mode and clears the DSN name and credentials, then
        /// clears the inputs under the guard and refreshes the toolbar. The connection string
        /// already in DbInfo is left as it is.
        /// </summary>
        public void ClearAndMakeConnectionStringPanel()
        {
            _DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.ConnectionString;
            _DbInfo.OdbcDataSource = string.Empty;
            _DbInfo.User = _DbInfo.Password = string.Empty;

            _ChangingProgrammatically = true;
            textBoxUser.Text = textBoxPwd.Password = string.Empty;
            comboBoxDataSources.SelectedIndex = -1;
            _ChangingProgrammatically = false;

            MakeCOnnectionStringPanelVisible();
            _toolBar.Invalidate(true);
        }

        private void MakeDsnPanelVisible()
        {
            panelConnectionStrings.Visibility = Visibility.Collapsed;
            panelDriverAttributes.Visibility = Visibility.Collapsed;

            SetUpPanelLocation(this.panelDSN);
        }

        /// <summary>
        /// Switches DbInfo to DSN mode and clears its connection string and the editor. The DSN
        /// name, user and password are left as they are.
        /// </summary>
        public void ClearAndMakeDsnPanelVisible()
        {
            _DbInfo.OdbcConnectionInfoType = OdbcConnectionInfoType.DSN;
            _DbInfo.ConnectionString = string.Empty;

            _ChangingProgrammatically = true;
            textBoxConnectionString.SqlEditor.Text = string.Empty;
            _ChangingProgrammatically = false;

            MakeDsnPanelVisible();
            _toolBar.Invalidate(true);
        }

        /// <summary>
        /// Shows the driver attribute grid without changing DbInfo; the test button is hidden by
        /// SetUpPanelLocation.
        /// </summary>
        public void MakeDriverAttributesPanelVisible()
        {
            panelConnectionStrings.Visibility = Visibility.Collapsed;
            panelDSN.Visibility = Visibility.Collapsed;

            SetUpPanelLocation(panelDriverAttributes);

            _toolBar.Invalidate(true);
        }

        /// <summary>
        /// Shows the given panel and scrolls it into view. The test button stays visible only for
        /// the DSN and connection string panels, matched by their Name values.
        /// </summary>
        void SetUpPanelLocation(StackPanel currentPanel)
        {
            currentPanel.Visibility = Visibility.Visible;
            currentPanel.BringIntoView();

            buttonTestConnection.Visibility = Visibility.Visible;

            if (currentPanel.Name != panelDSN.Name && currentPanel.Name != panelConnectionStrings.Name)
            {
                buttonTestConnection.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens a modal tester on the live DbInfo, checking for a database name only when
        /// AskForDatabaseName is true.
        /// </summary>
        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            DataSourceTesterFormWPF tester = new DataSourceTesterFormWPF();
            tester.CheckForDatabase = this.AskForDatabaseName;
            tester.DatabaseInfo = DbInfo;
            tester.ShowDialog();
        }

        private void textBoxConnectionString_TextChanged(object sender, EventArgs e)
        {
            if (this._ChangingProgrammatically) return;

            // The stored connection string is trimmed, so leading and trailing whitespace typed in
            // the editor never reaches DbInfo.
            this._DbInfo.ConnectionString = this.textBoxConnectionString.SqlEditor.Text.Trim();
        }

        private void checkBoxOverrideDefaultDriverAttributes_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
                return;

            // One assignment both enables the grid and records the override flag in DbInfo.
            propertyGridDriverAttributes.IsEnabled = this.DbInfo.OverrideDefaultOdbcDriverAttributes = checkBoxOverrideDefaultDriverAttributes.IsChecked.Value;
        }

        /// <summary>
        /// Sets the captions of the labels, group boxes, checkbox, test button and toolbar, and the
        /// editor's batch terminator token, from the localized control strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            buttonTestConnection.Content = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_buttonTestConnection_Text;
            label2.Content = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_label2_Text;
            label3.Content = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_label3_Text;
            groupBoxConnectionstring.Header = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_groupBoxConnectionstring_Text;
            textBoxConnectionString.SqlEditor.BatchTerminatorToken = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_textBoxConnectionString_BatchTerminatorToken;
            checkBoxOverrideDefaultDriverAttributes.Content = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_checkBoxOverrideDefaultDriverAttributes_Text;
            _toolBar.Text = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_toolBar_Text;
            label1.Content = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_label1_Text;
            groupBoxUserIdPassword.Header = Selmerel.Localization.Localizable.Controls.OdbcConnectionControl_groupBoxUserIdPassword_Text;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            // Reading never returns null: a null backing field is replaced with a new, empty
            // DatabaseInfo.
            get
            {
                if (this._DbInfo == null)
                    this._DbInfo = new DatabaseInfo();
                return this._DbInfo;
            }
            set
            {
                // Every assignment redraws the UI from the new object; assigning null shows empty
                // inputs, and the next read creates a fresh DatabaseInfo.
                this._DbInfo = value;
                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }

        /// <summary>
        /// Always reads false; assigned values are ignored.
        /// </summary>
        public bool ShowSchema
        {
            get { return false; }
            set { }
        }

        public IProvidesFileContext FileContextProvider { get; set; }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;
    }
}
