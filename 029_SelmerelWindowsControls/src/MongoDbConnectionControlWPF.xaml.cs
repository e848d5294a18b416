/*
 * Lets the user edit the MongoDB connection settings held in a shared DatabaseInfo object in a WPF
 * control. Assigning DbInfo copies its values into the inputs through RefreshView, and the
 * _Refreshing flag stops the change handlers from writing those same values back. After that, each
 * input's handler writes its own value straight into the same DbInfo object, so the caller sees
 * the edits in place. The database combo is filled on demand when its dropdown opens, by
 * connecting with MongoDbConnection. The test and additional-info buttons open modal dialogs that
 * get the same object. DbInfo must be assigned before any input event fires, since the handlers
 * dereference it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.NoSql;
using MongoDB.Driver;
using SelmerelString = Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for MongoDbConnectionControlWPF.xaml
    /// </summary>

    public partial class MongoDbConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, INoSqlControl
    {
        /// <summary>
        /// Used by SetPort whenever the stored port is 0.
        /// </summary>
        private const int _DefaultPort = 27017;
        /// <summary>
        /// Once the DbInfo setter has run, this is never null, because the setter swaps a null
        /// value for a fresh object.
        /// </summary>
        private DatabaseInfo _DbInfo;

        //Use this flag to let text changed events know if the update is
        //originated from the code for refreshing this view and they should upstream ignore it
        private bool _Refreshing;
        /// <summary>
        /// Holds the names from the last dropdown fetch and is replaced on each successful fetch.
        /// </summary>
        List<string> databaseList = new List<string>();

        /// <summary>
        /// Assigning null gives a new DatabaseInfo with IsNoSql set, so the handlers always have an
        /// object to write into.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get { return _DbInfo; }
            set
            {
                if (value != null)
                    _DbInfo = value;
                else
                    _DbInfo = new DatabaseInfo { IsNoSql = true };

                // Runs on every assignment, so the inputs always show the object that was just
                // set.
                RefreshView();
            }
        }
        
        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }
        public bool ShowSchema { get; set; }
        public IProvidesFileContext FileContextProvider { get; set; }

        /// <summary>
        /// Null when FileContextProvider is not a DesignerContext, and ShowAndHideControls then
        /// treats the action as a non-source one.
        /// </summary>
        public Selmerel.Transfer.DesignerContext DesignerContext
        {
	        get { return FileContextProvider as DesignerContext; }
        }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        #region UI Binding

        /// <summary>
        /// The read-preference enum type is set before any handler is attached, so a selection
        /// change it causes cannot reach DbInfo while DbInfo is still null.
        /// </summary>
        public MongoDbConnectionControlWPF()
        {
            this.InitializeComponent();

            FillComboReadPreference();

            textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
            // PasswordBox has no Text property, so its PasswordChanged event is used instead.
            textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
            textBoxServerName.TextChanged += TextBoxServerName_TextChanged;
            textBoxAuthenticationDatabase.TextChanged += TextBoxAuthenticationDatabase_TextChanged;
            textBoxPort.TextChanged += TextBoxPort_TextChanged;
            // Click is raised by user interaction and not by setting IsChecked in code, so
            // RefreshView's checkbox updates never reach this handler.
            isReplicaEnabled.Click += IsReplicaEnabled_CheckedChanged;
            checkBoxUseTls.Click += CheckBoxUseTls_CheckedChanged;
            textBoxReplicaServers.TextChanged += TextBoxReplicaServers_TextChanged;
            enumComboBoxReadPreference.SelectionChanged += EnumComboBoxReadPreference_SelectedIndexChanged;
            comboBoxDatabase.SelectionChanged += ComboBoxDatabase_SelectedIndexChanged;
            comboBoxDatabase.DropDownOpened += ComboBoxDatabase_DropDown;

            // Initial setting
            textBoxReplicaServers.IsEnabled = isReplicaEnabled.IsChecked ?? false;
        }

        /// <summary>
        /// Localize strings used in this form.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            lblUser.Content = SelmerelString.Controls.UserName;
            lblPassword.Content = SelmerelString.Controls.Password;
            lblServer.Content = SelmerelString.Controls.PrimaryServerName;
            lblDatabase.Content = SelmerelString.Controls.Database;
            lblAuthenticationDatabase.Content = SelmerelString.Controls.AuthenticationDatabase;
            lblPort.Content = Selmerel.Localization.Localizable.Controls.BaseConnectionControl_labelPort_Text;

            buttonAdditionalConnectionInfo.Content = SelmerelString.Controls.SapConnectionControl_buttonAdditionalConnectionInfo_Text;
            buttonTestConnection.Content = SelmerelString.Controls.BaseConnectionControl_buttonTestConnection_Text;
        }

        #endregion

        #region Protected/Private Methods

        private void RefreshView()
        {
            // Every change handler returns early while this flag is set, which keeps these
            // programmatic assignments from being copied back into DbInfo.
            _Refreshing = true;
            textBoxUserName.Text = DbInfo?.User;
            textBoxServerName.Text = DbInfo?.Server;
            textBoxPassword.Password = DbInfo?.Password;
            if (!string.IsNullOrEmpty(DbInfo?.Database))
            {
                // Items are otherwise filled only when the dropdown opens, so the saved database
                // name is added here so it can be shown as selected.
                comboBoxDatabase.Items.Add(DbInfo?.Database);
                comboBoxDatabase.SelectedItem = DbInfo?.Database;
            }
            textBoxAuthenticationDatabase.Text = DbInfo?.AuthenticationDatabase;
            // SetPort also writes the normalised port back into DbInfo, not only into the text
            // box.
            SetPort();
            isReplicaEnabled.IsChecked = DbInfo?.IsReplicaEnabled ?? false;
            checkBoxUseTls.IsChecked = DbInfo?.UseTLS ?? false;
            textBoxReplicaServers.Text = DbInfo?.ReplicaServers;
            textBoxReplicaServers.IsEnabled = isReplicaEnabled.IsChecked ?? false;
            enumComboBoxReadPreference.CurrentEnumValue = DbInfo?.ReadPreference;
            _Refreshing = false;
        }

        private void ShowAndHideControls()
        {
            // If the connection control is being used in source action or destination action then we will show them
            // otherwise we will hide the controls
            if (DesignerContext?.Action?.TemplateType != FlowActionTemplateType.MongoDBSource)
            {
                lblReadPreference.Visibility = Visibility.Collapsed;
                enumComboBoxReadPreference.Visibility = Visibility.Collapsed;
            }

            else
            {
                lblReadPreference.Visibility = Visibility.Visible;
                enumComboBoxReadPreference.Visibility = Visibility.Visible;
            }
        }

        private void SetPort()
        {
            // Example: a stored port of 0 shows 27017, while a stored 28000 shows 28000.
            textBoxPort.Text = DbInfo?.Port != 0 ? DbInfo?.Port.ToString() : _DefaultPort.ToString();
            // Parsing the text back stores the default in DbInfo, so the object and the text box
            // agree. After the example above, Port is 27017.
            DbInfo.Port = int.Parse(textBoxPort.Text);
        }
        #endregion
        #region Internal Methods
        public void FillComboReadPreference()
        {
            // The combo builds its choices from the MongoReadPreferenceMode enum values.
            enumComboBoxReadPreference.EnumType = typeof(MongoReadPreferenceMode);
        }
        public void HideReadPreference()
        {
            enumComboBoxReadPreference.Visibility = Visibility.Collapsed;
            lblReadPreference.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Check if connection control contains a username, password,server and database
        /// otherwise a message pops up if one of them isn't provided.
        /// </summary>
        /// <returns>
        /// Returns false in case of one of missing properties, if all are provided then returns true.
        /// </returns>
        private bool VerifyCredentials(DatabaseInfo dbInfo, bool forDatabase)
        {
            // The checks run in order and stop at the first failure, showing one message. The
            // null-conditional makes a null dbInfo count as a missing user, so the later checks
            // can dereference it.
            if (string.IsNullOrEmpty(dbInfo?.User))
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.MongoDbUserNameIsRequiredAndNotProvided.Text);
                return false;
            }
            if (string.IsNullOrEmpty(dbInfo.Password))
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.MongoDbPasswordIsRequiredAndNotProvided.Text);
                return false;
            }
            if (string.IsNullOrEmpty(dbInfo.Server))
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.MongoDbServerIsRequiredAndNotProvided.Text);
                return false;
            }
            // When forDatabase is true, an empty database name is allowed. Listing databases uses
            // this, because no database can be chosen yet.
            if (string.IsNullOrEmpty(dbInfo.Database) && !forDatabase)
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.MongoDbDatabaseIsRequiredAndNotProvided.Text);
                return false;
            }
            // An enabled replica set needs at least some replica server text.
            if (dbInfo.IsReplicaEnabled && string.IsNullOrEmpty(dbInfo.ReplicaServers))
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.MongoDbReplicaSetEnabledAndNoReplicaServersProvided.Text);
                return false;
            }

            return true;
        }

        public void TestConnection()
        {
            // Validation runs with the database not required and shows a message for the first
            // missing field.
            VerifyCredentials(DbInfo, true);
            MongoDbConnection connection = new MongoDbConnection(DbInfo);
            connection.Ping(DbInfo.Database);
        }
        #endregion
        #region Event Handlers

        private void ComboBoxDatabase_DropDown(object sender, EventArgs e)
        {
            MongoDbConnection mongoDbConnection = null;

            try
            {
                // The connection is built inside the try, so errors from building it also reach
                // the catches below. If building it fails, the timeout message gets a null
                // timeout.
                mongoDbConnection = new MongoDbConnection(_DbInfo);
                // While refreshing or with incomplete credentials, the dropdown is closed again
                // right away and nothing is fetched.
                if (_Refreshing || !VerifyCredentials(DbInfo, true))
                {
                    comboBoxDatabase.IsDropDownOpen = false;
                    return;
                }

                // Clearing the items drops the selection, so it is saved here and reapplied after
                // the list is refilled.
                var selectedItem = comboBoxDatabase.SelectedItem;

                comboBoxDatabase.Items.Clear();

                // The reason for using it is that if the below event of getting collection list gets interrupted anyhow we will still see some item in the ComboBox for database
                // It's actually to keep managing if we have database in hand for this connection control.
                comboBoxDatabase.Items.Add(Selmerel.Localization.Localizable.Controls.LoadingText);
                // The names from GetCollectionsList become the combo's choices. The call blocks
                // the UI thread until the server answers or throws.
                databaseList = mongoDbConnection.GetCollectionsList();

                comboBoxDatabase.Items.Clear();
                databaseList.ForEach(database => comboBoxDatabase.Items.Add(database));
                // The selection handler skips changes while the loading text is present or nothing
                // is selected. DbInfo.Database is therefore written only here, when the saved item
                // is selected again.
                comboBoxDatabase.SelectedItem = selectedItem;
            }
            catch (TimeoutException exc)
            {
                // The message includes the client's ServerSelectionTimeout setting, which is the
                // wait that ran out.
                InfoBoxWPF.ShowError(exc, string.Format(Selmerel.Localization.Localizable.Messages.MongoDbServerSelectionTimeoutAfterP0.Text, mongoDbConnection?.MongoClient.Settings.ServerSelectionTimeout));
            }
            catch (MongoConnectionException exc)
            {
                InfoBoxWPF.Show(exc.Message);
            }
            catch(MongoException exc)
            {
                InfoBoxWPF.Show(exc.Message);
            }
            catch (Exception exc)
            {
                // Any other failure is shown as a plain message, so no exception leaves the
                // dropdown handler.
                InfoBoxWPF.Show(exc.Message);
            }
        }

        private void ComboBoxDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while the loading text is present or nothing is selected, so clearing and
            // refilling the list cannot blank DbInfo.Database.
            if (_Refreshing || comboBoxDatabase.Items.Contains(Selmerel.Localization.Localizable.Controls.LoadingText) || comboBoxDatabase.SelectedItem == null)
                return;

            DbInfo.Database = comboBoxDatabase.SelectedItem.ToString();
        }

        private void TextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.User = textBoxUserName.Text;
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;
            
            DbInfo.Password = textBoxPassword.Password;
        }

        private void TextBoxServerName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.Server = textBoxServerName.Text;
        }

        private void TextBoxAuthenticationDatabase_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.AuthenticationDatabase = textBoxAuthenticationDatabase.Text;
        }

        private void TextBoxPort_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // Examples: "" or spaces throw ArgumentNullException and show the "provide a port"
            // message. "abc" throws FormatException, "0" is turned into a FormatException on
            // purpose, and "99999999999" throws OverflowException. Each of these shows an error
            // and restores the last stored port.
            string text = textBoxPort.Text.Trim();

            try
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    throw new ArgumentNullException();
                }

                int port = Convert.ToInt32(text);

                if (port == 0)
                {
                    throw new FormatException();
                }

                // DbInfo.Port changes only when parsing succeeds and the value is not 0, so it
                // always holds the last accepted value.
                DbInfo.Port = port;
            }
            catch (FormatException)
            {
                InfoBoxWPF.ShowError(string.Format(Selmerel.Localization.Localizable.Messages.P0IsNotAValidValueForThePortNumber_PleaseProvideWithAValidPortNumber.Text, text));
                AssignOldPortNumber();
            }
            catch (OverflowException)
            {
                InfoBoxWPF.ShowError(string.Format(Selmerel.Localization.Localizable.Messages.P0IsNotAValidValueForThePortNumber_PleaseProvideWithAValidPortNumber.Text, text));
                AssignOldPortNumber();
            }
            catch (ArgumentNullException)
            {
                InfoBoxWPF.ShowError(Selmerel.Localization.Localizable.Messages.ProvideAValidPortNumber.Text);
                AssignOldPortNumber();
            }
        }

        /// <summary>
        /// Writes the last accepted port back into the text box. The flag stops this assignment
        /// from re-entering TextBoxPort_TextChanged and validating again.
        /// </summary>
        private void AssignOldPortNumber()
        {
            _Refreshing = true;
            textBoxPort.Text = _DbInfo.Port.ToString();
            _Refreshing = false;
        }

        private void IsReplicaEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // The replica text box is enabled only while the checkbox is ticked, both here and in
            // RefreshView.
            DbInfo.IsReplicaEnabled = isReplicaEnabled.IsChecked ?? false;
            textBoxReplicaServers.IsEnabled = isReplicaEnabled.IsChecked ?? false;
        }
        
        private void CheckBoxUseTls_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.UseTLS = checkBoxUseTls.IsChecked ?? false;
        }

        private void TextBoxReplicaServers_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            DbInfo.ReplicaServers = textBoxReplicaServers.Text;
        }

        private void EnumComboBoxReadPreference_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // CurrentEnumValue comes back as an object and is cast to the enum type set in
            // FillComboReadPreference.
            DbInfo.ReadPreference = (MongoReadPreferenceMode)enumComboBoxReadPreference.CurrentEnumValue;
        }

        #region Button Click Event Handlers

        /// <summary>
        /// Called when 'Additional Connection Info' button is clicked
        /// It fills up remaining properties of a connection entity.
        /// </summary>
        private void ButtonAdditionalConnectionInfo_Click(object sender, EventArgs e)
        {
	        // The dialog gets the live DbInfo object itself, not a copy made here.
	        MongoDbFormAdditionalInfoWPF mongoDbForm = new MongoDbFormAdditionalInfoWPF()
	        {
		        CurrentInstance = DbInfo
	        };

	        mongoDbForm.ShowDialog();
        }

        /// <summary>
        /// Called when 'Test Connection' button is clicked
        /// It opens up a form which shows test connection results.
        /// </summary>
        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            // All parameters are required for test connection
            if (!VerifyCredentials(DbInfo, false))
                return;
            // The tester gets the same DbInfo and is told not to check for the database; it runs
            // modally.
            DataSourceTesterFormWPF tester = new DataSourceTesterFormWPF(new MongoDbConnectionTesterWPF())
            {
                CheckForDatabase= false,
                DatabaseInfo = DbInfo
            };
            
            tester.ShowDialog();
        }

        #endregion

        #endregion
    }
}
