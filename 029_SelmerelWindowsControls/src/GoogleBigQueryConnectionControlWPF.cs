/*
 * Edits the Google BigQuery part of a DatabaseInfo. The user picks an authentication method, fills
 * in a credential sub-control hosted in panelAuthCredential, then picks a dataset from a list
 * fetched through BigQueryDbProvider. One WebAuthentication and one dataset name are kept per
 * method, so switching methods in the combo box parks the current settings and restores whatever
 * was last entered for the new method. RefreshView pushes DbInfo into the controls and
 * UpdateConnection calls it after every swap. The _Refreshing flag marks these programmatic
 * changes, so the dataset handler ignores them and UpdateConnection keeps DbInfo's own values.
 * Dataset loading runs off the UI thread, and the chosen dataset is reported through
 * DatabaseSelected.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.UserControl;
using IContainer = System.ComponentModel.IContainer;
using Keys = System.Windows.Input.Key;
using static Selmerel.Core.EnumExtensions;

namespace Selmerel.WindowsControls
{
    public partial class GoogleBigQueryConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl
    {
        /// <summary>
        /// Defaults to true; it gates whether the dataset combo box can be enabled and is passed to
        /// TestConnection by the test button.
        /// </summary>
        private bool _AskForDatabaseName = true;
        /// <summary>
        /// Set while the code itself changes combo box selections, so handlers can tell those
        /// changes apart from the user's.
        /// </summary>
        private bool _Refreshing;
        
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;

        private DatabaseInfo _DbInfo;
        
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        /// <summary>
        /// One cached credential object per authentication method, created here so the first switch
        /// to a method has an object to stamp and swap into DbInfo; _OAuthDB, _ServiceDB and
        /// _BearerDB hold the matching dataset names.
        /// </summary>
        WebAuthentication _ConnectOAuth = new WebAuthentication();
        WebAuthentication _ConnectService = new WebAuthentication();
        WebAuthentication _ConnectBearer = new WebAuthentication();

        /// <summary>
        /// Placeholder shown in the dataset list while FillDatabases waits for the provider.
        /// </summary>
        private const string _LOADING = "Loading datasets...";
        private string _OAuthDB, _ServiceDB, _BearerDB;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo DbInfo
        {
            get
            {
                // Created on first read, so the getter never returns null, even before a value is
                // assigned.
                if (_DbInfo == null)
                {
                    _DbInfo = new DatabaseInfo();
                }

                return _DbInfo;
            }

            set
            {
                _DbInfo = value;
                // Assigning null stores it without touching the controls; a later read of the
                // getter then creates a fresh empty DatabaseInfo.
                if (_DbInfo != null)
                {
                    RefreshView();
                    // With no argument, UpdateConnection files the incoming credentials and
                    // dataset under their own method's cache slot, then refreshes again.
                    UpdateConnection();
                }
            }
        }

        public IProvidesFileContext FileContextProvider { get; set; }
        public DataProviderType ProviderType { get; set; }

        public bool ShowAdditionalInfo { get; set; }

        public bool ShowSchema { get; set; }

        public bool AskForDatabaseName { get => _AskForDatabaseName; set => _AskForDatabaseName = value; }

        public GoogleBigQueryConnectionControlWPF()
        {
            InitializeComponent();
            ProviderType = DataProviderType.GoogleBigQuery;
            comboBoxAuthType.SelectionChanged += comboBoxAuthType_SelectedIndexChanged;
            comboBoxDataset.SelectionChanged += ComboBoxDataset_SelectedIndexChanged;
            // Handlers are attached before the items are added, but adding items leaves the
            // selection empty; the auth method is selected later by RefreshView.
            FillComboBox();
        }

        private void RefreshView()
        {
            _Refreshing = true;

            // A known dataset is added to the list and selected so it shows before any fetch, and
            // testing is allowed.
            if (_DbInfo?.Database != null)
            {
                comboBoxDataset.Items.Add(_DbInfo.Database);
                comboBoxDataset.SelectedItem = _DbInfo.Database;
                comboBoxDataset.IsEnabled = AskForDatabaseName;
                buttonTestConnection.IsEnabled = true;
            }
            else
            {
                buttonTestConnection.IsEnabled = false;
                // Without a dataset, the list can only be opened once a project id is set, and
                // testing stays disabled.
                comboBoxDataset.IsEnabled = !string.IsNullOrEmpty(_DbInfo.WebAuthentication.ProjectId) && AskForDatabaseName;
                comboBoxDataset.Items.Clear();
            }
            // Selecting the description of DbInfo's method may raise the auth-type handler;
            // because _Refreshing is still true, that nested UpdateConnection keeps DbInfo's
            // values instead of swapping in a cached object.
            comboBoxAuthType.SelectedItem = _DbInfo?.WebAuthentication.AuthenticationMethod.GetDescription();
            _Refreshing = false;
        }

        /// <summary>
        /// Items hold the enum descriptions, not the values, and the handler maps them back with
        /// GetValueForDescription, so the order here fixes which method index 1 means.
        /// </summary>
        private void FillComboBox()
        {
            comboBoxAuthType.Items.Add(AuthenticationMethod.GoogleOAuth2.GetDescription());
            comboBoxAuthType.Items.Add(AuthenticationMethod.GoogleServiceFile.GetDescription());
            comboBoxAuthType.Items.Add(AuthenticationMethod.GoogleAccessToken.GetDescription());
            comboBoxAuthType.Visibility = System.Windows.Visibility.Visible;
        }

        void comboBoxAuthType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(comboBoxAuthType.SelectedItem is null)
            {
                // Index 1 is the second item added by FillComboBox, GoogleServiceFile; this
                // assignment raises the handler again for that item.
                comboBoxAuthType.SelectedIndex = 1;
            }

            panelAuthBorder.Visibility = System.Windows.Visibility.Visible;

            // A description that maps to none of the three cases only shows the border and swaps
            // no sub-control.
            switch ((AuthenticationMethod)EnumExtensions.GetValueForDescription(AuthenticationMethod.CurrentUser, comboBoxAuthType.SelectedItem?.ToString()))
            {
                case AuthenticationMethod.GoogleServiceFile:
                    // Each case first swaps the method's cached credentials into DbInfo and only
                    // then hosts a new sub-control given that updated DbInfo, so the order of
                    // these two calls matters.
                    UpdateConnection(AuthenticationMethod.GoogleServiceFile);
                    AddAuthenticationControl(new ServiceFilePathControlWPF { DbInfo = DbInfo});
                    panelAuthBorder.Width = 560;
                    panelAuthBorder.Height = 50;
                    comboBoxDataset.IsEnabled = AskForDatabaseName;
                    buttonTestConnection.IsEnabled = true;
                    break;
                case AuthenticationMethod.GoogleOAuth2:
                    UpdateConnection(AuthenticationMethod.GoogleOAuth2);
                    AddAuthenticationControl(new Outh2FilePathControlWPF { DbInfo = DbInfo });
                    panelAuthBorder.Width = 560;
                    panelAuthBorder.Height = 190;
                    comboBoxDataset.IsEnabled = AskForDatabaseName;
                    buttonTestConnection.IsEnabled = true;
                    break;
                case AuthenticationMethod.GoogleAccessToken:
                    UpdateConnection(AuthenticationMethod.GoogleAccessToken);
                    AddAuthenticationControl(new AccessTokenAuthenticationControlWPF { DbInfo = DbInfo });
                    panelAuthBorder.Width = 560;
                    panelAuthBorder.Height = 230;
                    comboBoxDataset.IsEnabled = AskForDatabaseName;
                    buttonTestConnection.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Keeps DbInfo and the three per-method caches in step. With the default CurrentUser, it
        /// only records DbInfo's current credentials and dataset in the slot for DbInfo's own
        /// method. For a concrete method, it stamps that method on the slot's object and makes the
        /// slot DbInfo's credentials and dataset, except while _Refreshing, when DbInfo keeps its
        /// values and they are copied into the slot. Example: after entries under OAuth2, switching
        /// to service file leaves the OAuth2 object in _ConnectOAuth and puts _ConnectService with
        /// _ServiceDB (null at first) into DbInfo; switching back restores the OAuth2 entries.
        /// </summary>
        private void UpdateConnection(AuthenticationMethod methodCase = AuthenticationMethod.CurrentUser)
        {
            if (methodCase is AuthenticationMethod.CurrentUser)
            {
                switch (DbInfo.WebAuthentication.AuthenticationMethod)
                {

                    case AuthenticationMethod.GoogleOAuth2:
                        _ConnectOAuth = DbInfo.WebAuthentication;
                        _OAuthDB = DbInfo.Database;
                        break;
                    case AuthenticationMethod.GoogleServiceFile:
                        _ConnectService = DbInfo.WebAuthentication;
                        _ServiceDB = DbInfo.Database;
                        break;
                    case AuthenticationMethod.GoogleAccessToken:
                        _ConnectBearer = DbInfo.WebAuthentication;
                        _BearerDB = DbInfo.Database;
                        break;
                }
            }
            else
            {
                switch (methodCase)
                {
                    case AuthenticationMethod.GoogleOAuth2:
                        _ConnectOAuth.AuthenticationMethod = AuthenticationMethod.GoogleOAuth2;
                        DbInfo.WebAuthentication = _Refreshing ? DbInfo.WebAuthentication : _ConnectOAuth;
                        DbInfo.Database = _Refreshing ? DbInfo.Database : _OAuthDB;
                        // Reading back from DbInfo makes the slot hold whichever object DbInfo
                        // ended up with, in both the refreshing and the normal case.
                        _ConnectOAuth = DbInfo.WebAuthentication;
                        _OAuthDB = DbInfo.Database;
                        break;
                    case AuthenticationMethod.GoogleServiceFile:
                        _ConnectService.AuthenticationMethod = AuthenticationMethod.GoogleServiceFile;
                        DbInfo.WebAuthentication = _Refreshing ? DbInfo.WebAuthentication : _ConnectService;
                        DbInfo.Database = _Refreshing ? DbInfo.Database : _ServiceDB;
                        _ConnectService = DbInfo.WebAuthentication;
                        _ServiceDB = DbInfo.Database;
                        break;
                    case AuthenticationMethod.GoogleAccessToken:
                        _ConnectBearer.AuthenticationMethod = AuthenticationMethod.GoogleAccessToken;
                        DbInfo.WebAuthentication = _Refreshing ? DbInfo.WebAuthentication : _ConnectBearer;
                        DbInfo.Database = _Refreshing ? DbInfo.Database : _BearerDB;
                        _ConnectBearer = DbInfo.WebAuthentication;
                        _BearerDB = DbInfo.Database;
                        break;
                }
            }
            // Refreshing after every branch shows the swapped-in dataset and can re-raise the auth
            // handler through RefreshView.
            RefreshView();
        }

        private void AddAuthenticationControl(Control control)
        {
            // Only one credential control is hosted at a time; the previous one is removed.
            panelAuthCredential.Children.Clear();
            panelAuthCredential.Children.Add(control);
        }

        /// <summary>
        /// As an async void handler nothing awaits it, so every exception from loading has to be
        /// caught and shown here.
        /// </summary>
        private async void ComboBoxDataset_DropDown(object sender, EventArgs e)
        {

            try
            {
                await FillDatabases();

            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }

        }

        /// <summary>
        /// Replaces the list with the placeholder, awaits the worker-thread fetch and refills the
        /// list after the await. A null result, which GetDatabases returns after reporting an
        /// error, is handled like an empty one: the stored dataset is cleared and a single empty
        /// entry is left.
        /// </summary>
        private async Task FillDatabases()
        {
            comboBoxDataset.Items.Clear();
            comboBoxDataset.Items.Add(_LOADING);

            try
            {
                var databases = await GetDatabasesAsync();

                comboBoxDataset.Items.Clear();

                if (databases == null || databases.Count == 0)
                {
                    _DbInfo.Database = string.Empty;
                    comboBoxDataset.Items.Add("");
                    comboBoxDataset.Focus();
                    return;
                }

                foreach (string database in databases)
                {
                    if (database != null)
                        comboBoxDataset.Items.Add(database);
                }

                // Reselects the stored dataset under _Refreshing so the change raises no
                // DatabaseSelected; if the name is not in the list, IndexOf gives -1 and the
                // selection is cleared.
                if (!string.IsNullOrEmpty(_DbInfo?.Database))
                {
                    _Refreshing = true;

                    comboBoxDataset.SelectedIndex = comboBoxDataset.Items.IndexOf(_DbInfo.Database);
                    _Refreshing = false;
                }

            }
            catch (DbProviderException ex)
            {
                // Mirrors the empty-result case after showing the error, then sends Escape.
                _DbInfo.Database = string.Empty;
                InfoBoxWPF.ShowError(ex);
                comboBoxDataset.Items.Add("");
                comboBoxDataset.Focus();
                Send(Keys.Escape);
            }
        }

        /// <summary>
        /// Runs GetDatabases on a thread-pool thread so the provider calls do not block the UI.
        /// </summary>
        private async Task<StringCollection> GetDatabasesAsync()
        {
            return await Task.Run(GetDatabases);
        }
        /// <summary>
        /// Requires a BigQuery provider; any other provider, or none, throws a DbProviderException
        /// that is caught below. The connection is tested before the dataset list is requested, and
        /// every failure is shown to the user and turned into a null result.
        /// </summary>
        private StringCollection GetDatabases()
        {
            try
            {
                var provider = _DbInfo?.GetProvider() as BigQueryDbProvider;

                if (provider == null)
                {
                    throw new Core.DbProviderException(string.Format(Localizable.Messages.CannotFindDatabaseProviderP0.Text, _DbInfo.DataProvider));
                }

                provider.TestConnection(DbInfo, false);

                return provider.GetDatabases(_DbInfo);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                return null;
            }
        }

        void ComboBoxDataset_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores a cleared selection (-1) and selections made by the code.
            if (comboBoxDataset.SelectedIndex < 0 || _Refreshing)
                return;

            if (comboBoxDataset.SelectedIndex == 0 && comboBoxDataset.Items[0].ToString() == _LOADING)
            {
                // these comboboxex are being loaded asynchronously.
                // if this is the first item selected and the current item is "Loading..." placeholder,
                // the user has selected the item before the combobox has finished loading... so cancel it 
                _Refreshing = true;
                comboBoxDataset.SelectedIndex = -1;
                _Refreshing = false;
                return;
            }

            // Only user picks reach this point, so each one writes the name into DbInfo and raises
            // DatabaseSelected as valid.
            DbInfo.Database = (string)comboBoxDataset.SelectedItem;

            RaiseDatabaseInfoChangedEvent(true);
        }
        protected void RaiseDatabaseInfoChangedEvent(bool isInfoValid)
        {
            // TableInfo is cleared even when nothing is subscribed, so a table chosen for the
            // previous dataset does not carry over.
            _DbInfo.TableInfo = null;
            if (DatabaseSelected != null)
            {
                var e = new DatabaseInfoEventArgs(isInfoValid)
                { DataBaseInfo = _DbInfo };
                DatabaseSelected(e);
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelDataset.Content = Localizable.Controls.GoogleBigQueryConnection_Dataset_Text;
            labelAuthMethod.Content = Localizable.Controls.GoogleBigQueryConnection_AuthMethod_Text;
        }

        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            try
            {
                // A provider of another type gives null here, and the resulting exception ends in
                // the same error box as a failed test.
                var provider = DbInfo.GetProvider() as BigQueryDbProvider;

                // Unlike GetDatabases, this call passes the AskForDatabaseName setting as the
                // second argument.
                provider.TestConnection(DbInfo, AskForDatabaseName);
                InfoBoxWPF.Show(Localizable.Messages.ConnectionIsSuccessful1.Text);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
