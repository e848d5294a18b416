/*
 * A WPF control that edits a shared DatabaseInfo: server, credentials, Windows login, database,
 * port, schema and TNS settings. RefreshView copies the DatabaseInfo into the controls while
 * _ChangingProgrammatically is set. Each change handler copies one control back into the
 * DatabaseInfo, but skips the write while that flag is on. The database combo box is filled from
 * the provider each time it drops down. Picking an entry raises DatabaseSelected, while typing a
 * name raises DatabaseModified. The buttons open modal dialogs that receive the same DatabaseInfo
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.UserInterface;
using ComboBox = System.Windows.Controls.ComboBox;


namespace Selmerel.WindowsControls
{
    public partial class BaseConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        /// <summary>
        /// DatabaseSelected is raised only from a combo box selection. DatabaseModified is raised
        /// only from edits to the database text box.
        /// </summary>
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;
        /// <summary>
        /// While true, the change handlers return at once. Without it, RefreshView's own
        /// assignments would be written back into DbInfo and could raise events. RefreshView and
        /// the combo box handlers set it and clear it around their writes.
        /// </summary>
        internal bool _ChangingProgrammatically;
        private bool _AskForDatabaseName = true;
        /// <summary>
        /// This placeholder is the only item while FillDatabases is loading. SelectionChanged
        /// compares item 0 against it so that a click on the placeholder is ignored.
        /// </summary>
        private const string _LOADING = "Loading databases...";
        private DatabaseInfo _DbInfo = new DatabaseInfo();
        private bool _ShowAdditionalInfo = true;
        public BaseConnectionControlWPF()
        {
            InitializeComponent();
            // Click fires on user clicks, not on IsChecked assignments made in code. So this
            // handler reacts to the user's toggles.
            checkBoxWinAuth.Click += new RoutedEventHandler(checkBoxWinAuth_CheckedChanged);
            // The TNS picker is set to a single editable file of the Ora type, not a directory.
            filePickerForTNSFilePath.FileTypes = new FileType[] { FileType.Ora };
            filePickerForTNSFilePath.FileUsage = FileUsage.Undefined;
            filePickerForTNSFilePath.IsDirectory = false;
            filePickerForTNSFilePath.AllowFileEdit = true;
            filePickerForTNSFilePath.AllowSkinning = true;
            filePickerForTNSFilePath.FilePathChanged += new EventHandler<EventArgs>(filePickerForTNSFilePath_FilePathChanged);
        }
        void filePickerForTNSFilePath_FilePathChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // The resolved TNS path is stored on DbInfo, and RefreshView later pushes it back into
            // the picker.
            this.DbInfo.TNSNamesFilePathResolved = this.filePickerForTNSFilePath.FilePath;
        }

        [Browsable(false)]
        public bool UseWindowsAuthentication
        {
            get
            {
                // A null (indeterminate) IsChecked counts as false.
                return checkBoxWinAuth.IsChecked.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Only the server test button hands this tester to its dialog, and only when it is set.
        /// </summary>
        public DbConnectionTesterWPF ConnectionTester { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            set
            {
                _DbInfo = value;
                // The checkbox is enabled only when the provider of the assigned DatabaseInfo
                // supports Windows login.
                this.checkBoxWinAuth.IsEnabled = this._DbInfo.GetProvider().SupportsWinAuthentication;
                // This repopulates every control from the new instance under the flag, so old
                // control values are not written into it.
                RefreshView();
            }
            get
            {
                // The getter creates an empty DatabaseInfo on demand, so callers of the property
                // never get null.
                if (_DbInfo == null)
                {
                    _DbInfo = new DatabaseInfo();
                }
                return _DbInfo;
            }
        }

        public virtual bool ShowSchema
        {
            set
            {
                // Collapsed removes the panel from layout. RefreshView copies Schema into the text
                // box only while the panel is visible.
                panelSchema.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
            get
            {
                return panelSchema.Visibility == Visibility.Visible;
            }
        }

        public bool ShowAdditionalInfo
        {
            set
            {
                // The flag is stored apart from the button, which is only shown or collapsed.
                this._ShowAdditionalInfo = value;
                buttonAdditionalCOnnectionInfo.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
            get
            {
                return _ShowAdditionalInfo;
            }
        }
        public bool AskForDatabaseName
        {
            set
            {
                _AskForDatabaseName = value;
                // The provider comes from the ProviderType property, not from DbInfo.
                var provider = JaldaLinContext.Client.DbProviders.GetDbProvider(this.ProviderType);
                // When the provider needs a database, the new flag is stored but the database
                // fields keep their current enabled state. The stored flag still reaches the test
                // dialogs as CheckForDatabase.
                if (provider.NeedsDatabaseForConnection)
                {
                    return;
                }
                textBoxDatabase.IsEnabled = value;
                comboBoxDatabase.IsEnabled = value;
            }
            get
            {
                return _AskForDatabaseName;
            }
        }

        private void textBoxSchema_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // Surrounding whitespace is trimmed before the schema is stored.
            this.DbInfo.Schema = textBoxSchema.Text.Trim();
        }

        public DataProviderType ProviderType {get;set;}


        public IProvidesFileContext FileContextProvider
        {
            get;
            set;
        }

        /// <summary>
        /// A true flag disables the login, server and database inputs and blanks them. A false flag
        /// only re-enables them. The flag is not set here, so the blanking goes through any bound
        /// change handlers.
        /// </summary>
        private void SetUseCurrent(bool flag)
        {
            checkBoxWinAuth.IsEnabled = !flag;
            textBoxUser.IsEnabled = !flag;
            textBoxPwd.IsEnabled = !flag;
            textBoxDatabase.IsEnabled = !flag;
            textBoxServer.IsEnabled = !flag;
            comboBoxDatabase.IsEnabled = !flag;

            if (flag)
            {
                textBoxUser.Text = string.Empty;
                textBoxPwd.Password = string.Empty;
                textBoxDatabase.Text = string.Empty;
                comboBoxDatabase.Items.Clear();
                textBoxServer.Text = string.Empty;
            }
        }

        protected virtual void RefreshView()
        {
            // Every assignment below can raise a change event, so the flag must be on before them
            // and off only at the end.
            _ChangingProgrammatically = true;
            if (_DbInfo != null)
            {
                if (ShowSchema)
                {
                    textBoxSchema.Text = DbInfo.Schema;
                }

                // The checkbox is shown only when the provider supports integrated login and the
                // app runs on Windows. Otherwise it is collapsed and unchecked.
                if (_DbInfo.GetProvider().SupportsWinAuthentication && JaldaLinContext.IsWindows)
                {
                    checkBoxWinAuth.Visibility = Visibility.Visible;
                    checkBoxWinAuth.IsChecked = DbInfo.UseWindowsAuthentication;
                }
                else
                {
                    checkBoxWinAuth.Visibility = Visibility.Collapsed;
                    checkBoxWinAuth.IsChecked = false;
                }

                // The user and password boxes are disabled exactly when Windows login ends up
                // checked.
                textBoxUser.IsEnabled = !checkBoxWinAuth.IsChecked.GetValueOrDefault();
                textBoxPwd.IsEnabled = !checkBoxWinAuth.IsChecked.GetValueOrDefault();
                textBoxTNS.Text = DbInfo.NetService;
                filePickerForTNSFilePath.FilePath = DbInfo.TNSNamesFilePathResolved;

                // Under Windows login only the displayed credentials are blanked. DbInfo.User and
                // Password keep their values because the flag blocks the handlers.
                if (checkBoxWinAuth.IsChecked.GetValueOrDefault())
                {
                    textBoxPwd.Password = string.Empty;
                    textBoxUser.Text = string.Empty;
                }
                else
                {
                    textBoxPwd.Password = _DbInfo.Password;
                    textBoxUser.Text = _DbInfo.User;
                }
                textBoxServer.Text = _DbInfo.Server;
                textBoxDatabase.Text = _DbInfo.Database;
                // The numeric port is shown as text, for example 1521 becomes "1521".
                textBoxPort.Text = _DbInfo.Port.ToString();

                // The current database is added to the combo box if it is absent, so it can be
                // shown as selected before any list is loaded. Contains prevents a duplicate
                // entry.
                if (_DbInfo.Database != null)
                {
                    if (!comboBoxDatabase.Items.Contains(_DbInfo.Database))
                    {
                        comboBoxDatabase.Items.Add(_DbInfo.Database);
                    }
                    comboBoxDatabase.SelectedItem = _DbInfo.Database;
                }
                else
                {
                    comboBoxDatabase.Items.Clear();
                }
            }
            else
            {
                // With no DatabaseInfo, the credential, server, port, TNS and combo box controls
                // are reset to empty values.
                checkBoxWinAuth.IsChecked = false;
                textBoxPwd.Password = string.Empty;
                textBoxServer.Text = string.Empty;
                textBoxUser.Text = string.Empty;
                textBoxPort.Text = string.Empty;
                filePickerForTNSFilePath.FilePath = new FilePath();
                comboBoxDatabase.Items.Clear();
            }
            // This reads through the DbInfo property, which creates a DatabaseInfo if the field is
            // null.
            if (groupBoxTNS.Visibility == Visibility.Visible)
            {
                filePickerForTNSFilePath.FilePath = this.DbInfo.TNSNamesFilePathResolved;
            }
            // Clearing the flag here lets later user edits flow into DbInfo again.
            _ChangingProgrammatically = false;
        }


        private void textBoxPwd_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // A PasswordBox exposes its text through Password.
            DbInfo.Password = textBoxPwd.Password;
        }

        private void textBoxUser_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            DbInfo.User = textBoxUser.Text;
        }

        /// <summary>
        /// Subscribers receive the current instance in the event args along with the given
        /// validity. Both callers shown pass true.
        /// </summary>
        internal void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            // TableInfo is reset before subscribers run because the selected database has changed.
            _DbInfo.TableInfo = null;
            if (DatabaseSelected != null)
            {
                DatabaseInfoEventArgs e = new DatabaseInfoEventArgs(isInfoValid) { DataBaseInfo = _DbInfo };
                DatabaseSelected(e);
            }
        }
        internal void RaiseDatabaseInfoModifiedEvent(bool isInfoValid)
        {
            if (DatabaseModified != null)
            {
                DatabaseInfoEventArgs e = new DatabaseInfoEventArgs(isInfoValid) { DataBaseInfo = _DbInfo };
                DatabaseModified(e);
            }
        }

        /// <summary>
        /// A DbProviderException is shown to the user and turned into a null result. Any other
        /// exception propagates to the caller.
        /// </summary>
        private StringCollection GetDatabases()
        {            
            try
            {
                var dbProvider = _DbInfo.GetProvider();
                if (dbProvider == null)
                {
                   // A missing provider is raised as DbProviderException so that the catch below
                   // reports it the same way as a provider error.
                   throw new DbProviderException(string.Format(Localizable.Messages.CannotFindDatabaseProviderP0.Text, _DbInfo.DataProvider));
                }
                return dbProvider.GetDatabases(_DbInfo);
            }
            catch (DbProviderException ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }

        private async Task<StringCollection> GetDatabasesAsync()
        {
            // The synchronous lookup is wrapped by AsyncHelpers.Start and awaited.
            return await AsyncHelpers.Start(GetDatabases);
        }

        /// <summary>
        /// The list is rebuilt from scratch on each call, with the placeholder shown until the
        /// lookup returns.
        /// </summary>
        public async Task FillDatabases()
        {
            comboBoxDatabase.Items.Clear();
            comboBoxDatabase.Items.Add(_LOADING);
            try
            {
                var databases = await GetDatabasesAsync();
                comboBoxDatabase.Items.Clear();
                // A null result means the lookup failed. The database is blanked directly on the
                // field, a single empty item is added, and focus moves to the combo box.
                if (databases == null)
                {
                    _DbInfo.Database = string.Empty;
                    comboBoxDatabase.Items.Add("");
                    comboBoxDatabase.Focus();
                    return;                    
                }
                foreach (string s in databases)
                {
                    // Null names from the provider are skipped.
                    if (s!=null)
                    {
                        comboBoxDatabase.Items.Add(s);
                    }
                }
            }
            catch (DbProviderException ex)
            {
                // A DbProviderException that escapes the await is handled like a null result, with
                // the error also shown.
                _DbInfo.Database = string.Empty;
                InfoBoxWPF.ShowError(ex);
                comboBoxDatabase.Items.Add("");
                comboBoxDatabase.Focus();
                return;
            }
            finally
            {
                // This runs on every exit path, including the early returns. The empty property
                // name sorts the items by their own string value in ascending order.
                comboBoxDatabase.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
            }            
        }

        private void comboBoxDatabase_DropDownClosed(object sender, EventArgs e)
        {
            // This case arises when the drop-down closes with nothing selected, for example after
            // the list was refilled. If DbInfo.Database is set and listed, it is selected again.
            // Example: with Database "Sales" and items "Sales" and "Test", index 0 is selected
            // under the flag, so no event is raised.
            if (comboBoxDatabase.SelectedItem == null
                && string.IsNullOrEmpty(_DbInfo.Database) == false 
                && comboBoxDatabase.Items.Contains(_DbInfo.Database)
                )
            {
                _ChangingProgrammatically = true;
                comboBoxDatabase.SelectedIndex = comboBoxDatabase.Items.IndexOf(_DbInfo.Database);
                _ChangingProgrammatically = false;
            }

        }

        private void checkBoxWinAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // The choice is stored first, then RefreshView enables or disables the credential
            // boxes and blanks or restores the displayed user and password.
            DbInfo.UseWindowsAuthentication = checkBoxWinAuth.IsChecked.GetValueOrDefault();
            RefreshView();
        }

        private void textBoxServer_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // The server name is trimmed before it is stored.
            DbInfo.Server = textBoxServer.Text.Trim();
        }

        private void textBoxServer_LostFocus(object sender, EventArgs e)
        {            
        }

        private void comboBoxDatabase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index -1 occurs whenever the items are cleared. It is ignored before any other
            // check.
            if (comboBoxDatabase.SelectedIndex == -1)
            {
                return;
            }
            
            if (_ChangingProgrammatically)
            {
                return;
            }

            // A click on the loading placeholder is undone under the flag, so it is never stored
            // as a database name.
            if (comboBoxDatabase.SelectedIndex == 0 && comboBoxDatabase.Items[0].ToString() == _LOADING)
            {
                _ChangingProgrammatically = true;
                comboBoxDatabase.SelectedIndex = -1;
                _ChangingProgrammatically = false;
                return;
            }
			
			// Every item added in this class is a string, so the cast holds for these items.
			// Choosing from the list counts as a selection and raises DatabaseSelected.
			DbInfo.Database = (string)comboBoxDatabase.SelectedItem;
            RaiseDatabaseInfoChangedEvent(true);
        }

		protected virtual async void comboBoxDatabase_DropDown(object sender, EventArgs e)
        {
            // Because this handler is async void, each drop-down starts a fresh load without the
            // caller waiting for it.
            await FillDatabases();
        }

        private void textBoxDatabase_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // A typed name is trimmed and raises DatabaseModified, not DatabaseSelected, so
            // TableInfo is left as it is.
            DbInfo.Database = textBoxDatabase.Text.Trim();
            RaiseDatabaseInfoModifiedEvent(true);
        }

        private void buttonAdditionalCOnnectionInfo_Click(object sender, EventArgs e)
        {
            // The dialog is modal and centered on the window that hosts this control. The fields
            // here are not refreshed after it closes.
            new FormAdditionalInfoWPF()
            {
                CurrentInstance = this.DbInfo,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Window.GetWindow(this),
            }.ShowDialog();
        }

        private void textBoxTNS_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // The net service name is stored untrimmed, unlike the server and database names.
            this.DbInfo.NetService = textBoxTNS.Text;
        }

        private void textBoxPort_TextChanged(object sender, EventArgs e)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }
            // Any earlier error is cleared first, so entering a valid port removes the old
            // message.
            ErrorHandlerWPF.ResetError(this.textBoxPort);
            var portTextValue = textBoxPort.Text.Trim();
            try
            {
                // Only the format and the Int32 range are checked. " 1521 " becomes 1521, while an
                // empty string or "99999999999" shows the error. On error, DbInfo.Port keeps its
                // previous value.
                var portValue = Convert.ToInt32(portTextValue);
                this.DbInfo.Port = portValue;
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                var errorMessage = string.Format(Localizable.Messages.P0IsNotAValidValueForThePortNumber_PleaseProvideWithAValidPortNumber.Text, portTextValue);
                ErrorHandlerWPF.SetError(this.textBoxPort, errorMessage, false, true);
            }
        }

        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            // This dialog uses its own default tester, because ConnectionTester is not passed
            // here.
            var f = new DataSourceTesterFormWPF()
            {
                CheckForDatabase = AskForDatabaseName,
                DatabaseInfo = this.DbInfo,
            };
            f.ShowDialog();
        }

        private void buttonLoadXML_Click(object sender, EventArgs e)
        {
        }

        private void buttonTestServerConnection_Click(object sender, EventArgs e)
        {

            var f = new DataSourceTesterFormWPF()
            {
                CheckForDatabase = AskForDatabaseName, DatabaseInfo = this.DbInfo,
            };
            if (this.ConnectionTester != null)
            {
                // The injected tester replaces the dialog's default only when one has been set.
                f.Tester = this.ConnectionTester;
            }
            f.ShowDialog();
        }
		
		protected override void LocalizeStrings()
        {
            // The base strings are applied first. The schema and TNS texts come from the SQL
            // Server and Oracle control resources.
            base.LocalizeStrings();
            buttonLoadXML.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_buttonLoadXML_Text;
            buttonTestConnection.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
            labelPort.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_labelPort_Text;
            buttonAdditionalCOnnectionInfo.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_buttonAdditionalCOnnectionInfo_Text;
            buttonTestServerConnection.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_buttonTestServerConnection_Text;
            labelPort.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_labelPort_Text;
            checkBoxWinAuth.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_checkBoxWinAuth_Text;
            label1.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_label1_Text;
            label2.Content= Selmerel.Localization.Localizable.Controls.BaseConnectionControl_label2_Text;
            label3.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_label3_Text;
            labelSchema.Content = Selmerel.Localization.Localizable.Controls.SqlServerConnectionControl_labelSchema_Text;
            labelDatabase.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_labeDatanase_Text;
            groupBoxTNS.Header = Selmerel.Localization.Localizable.Controls.OracleConnectionControl_filePickerForTNSFilePath_Description;
            labelTNS.Content = Selmerel.Localization.Localizable.Controls.OracleConnectionControl_label4_Text;
        }
    }
}
