/*
 * Provides a WPF editor for choosing and configuring a cloud or remote file-system connection,
 * held as an FtpConnectInfo. The provider combo and the recent-connections combo both replace the
 * Connection property. Its setter calls RefreshControl, which pushes values into the form and
 * swaps a provider-specific child control into groupBoxProviderCredentials. Child controls report
 * a successful sign-in through OnAuthenticated, which copies credentials back, clears the root and
 * records the connection in the most-recently-used list. While the form fills itself, _Suspended
 * is raised so the selection and text handlers do not write back into Connection.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.MultitenantLandlordService;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControlsWPF;
using ICloudControl = Selmerel.WindowsControlsWPF.ICloudControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Selmerel.WindowsControls
{
    public partial class CloudConnectionControl2WPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Stays null until tabControl_SelectionChanged first shows the "Local" tab and creates it;
        /// CreateLocalConnectionObject reads its FilePath.
        /// </summary>
        public FilePathTextBoxAndButtonControlWPF filePathTextBoxAndButtonControl1;
        /// <summary>
        /// Copied into the local path picker only when that picker is created, so changing it later
        /// does not reach an existing picker.
        /// </summary>
        public bool IsDirectory;

        /// <summary>
        /// Null whenever the editor's Action is not a DataflowItemDataSharedWebConnection.
        /// </summary>
        private DataflowItemDataSharedWebConnection _CurrentInstance => Action as DataflowItemDataSharedWebConnection;
        /// <summary>
        /// Backing field for Connection; UnsetRoot, SetRoot and OnAuthenticated write through it
        /// directly, so those writes never trigger RefreshControl.
        /// </summary>
        private FtpConnectInfo _Connection;
        private IProvidesFileContext _FileContextProvider;
        /// <summary>
        /// True while the control is filling combos or text boxes itself; every selection and text
        /// handler returns early while it is set, so programmatic updates are not written back into
        /// Connection.
        /// </summary>
        private bool _Suspended;

        public CloudConnectionControl2WPF()
        {
            // InitializeComponent must run first because the combo boxes and buttons used below
            // are created by it.
            InitializeComponent();

            FillCombos();

            FillCombos();
            // Connection is still null here, so UpdateButtons leaves the buttons as declared and
            // FillAuthCombo selects nothing.
            UpdateButtons();
            // Handlers are attached last so that filling the combos above does not raise the
            // selection handlers.
            AssignEventHandlers();
        }

        private void AssignEventHandlers()
        {
            comboBoxProvider.SelectionChanged += EnumComboBoxProvider_SelectedIndexChanged;
            enumComboBoxAuthType.SelectionChanged += EnumComboBoxAuthType_SelectedIndexChanged;
            comboBoxRecent.SelectionChanged += comboBoxRecent_SelectedIndexChanged;
            textBoxConnectionName.TextChanged += TextBoxConnectionName_TextChanged;
            buttonBrowseRoot.Click += ButtonBrowseRoot_Click;
            Loaded += CloudConnectionControl2WPF_Loaded;
            ConnectionTester.Click += ConnectionTester_Click;
        }

        private void CloudConnectionControl2WPF_Loaded(object sender, RoutedEventArgs e)
        {
            // The recent list is filled on Loaded rather than in the constructor; WPF can raise
            // Loaded again when the control re-enters the visual tree, and each time the list is
            // rebuilt.
            FillRecentCombo();
        }

        public IProvidesFileContext FileContextProvider
        {
            get { return _FileContextProvider; }
            set { _FileContextProvider = value; }
        }

        public event EventHandler OnAuthenticated;

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            // Copies the action's Name into the connection before loading it, so the
            // connection-name box shows the action's name.
            _CurrentInstance.WebInfo.sharedConnectionName = _CurrentInstance.Name;

            // Load the WebInfo onto the form.
            AssignWebInfoToControl(_CurrentInstance.WebInfo);

            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Assigns the specified WebInfo properties to the UI control.
        /// </summary>
        /// <param name="webInfo">The web info.</param>
        protected void AssignWebInfoToControl(FtpConnectInfo webInfo)
        {
            // A null webInfo leaves the current Connection untouched.
            if (webInfo != null)
            {
                FtpConnectInfo info = webInfo;
                // Assigned through the property rather than the field, so the setter runs
                // RefreshControl unless the control is suspended.
                Connection = info;
            }
        }

        public void ToggleConnectionNameBox()
        {
            // The panel height is only raised when editing is allowed; a later call with the flag
            // false hides the label and box but keeps the height.
            if (AllowEditConnectionName)
            {
                panel1.Height = 90;
            }
            labelConnectionName.Visibility = AllowEditConnectionName ? Visibility.Visible : Visibility.Collapsed;
            textBoxConnectionName.Visibility = AllowEditConnectionName ? Visibility.Visible : Visibility.Collapsed;
        }

        private void UpdateButtons()
        {
            // With no Connection, the buttons keep their current state. Otherwise test, advanced
            // settings and browse are enabled for every provider except File and Copied; for
            // example AmazonS3 gives true and File gives false.
            if (Connection != null)
            {
                var nonGenericConnection = Connection.ProviderType != FSProviderType.File
                    && Connection.ProviderType != FSProviderType.Copied;

                ConnectionTester.IsEnabled = buttonAdvancedSettings.IsEnabled = buttonBrowseRoot.IsEnabled = nonGenericConnection;
            }
        }

        /// <summary>
        /// Shows the local connection tab.
        /// </summary>
        public void ShowLocalConnectionTab()
        {
            // Only makes the tab visible; it does not select it.
            tabPage2.Visibility = Visibility.Visible;
        }

        public FtpConnectInfo Connection
        {
            get => _Connection;
            set
            {
                // The value is always stored; only a non-null value assigned while not suspended
                // redraws the form, which includes building a new provider child control.
                _Connection = value;

                if (value != null && !_Suspended)
                {
                    RefreshControl();
                }
            }
        }

        /// <summary>
        /// The same key is used when reading the recent list and when OnAuthenticated adds an
        /// entry.
        /// </summary>
        public string MruTagName => DefaultManager.CloudConnectionMru;

        public int DefaultPortNumber { get; set; }
        public bool AllowEditConnectionName { get; set; }

        private void FillRecentCombo()
        {
            // Suspension covers the Clear below, which can change the selection and raise
            // SelectionChanged; the recent handler returns early meanwhile.
            _Suspended = true;
            comboBoxRecent.Items.Clear();

            foreach (MruItem m in JaldaLinContext.UserContext.GetListForDisplay(MruTagName))
            {
                try
                {
                    // Each MRU Description is read as XML of an FtpConnectInfo, the form
                    // OnAuthenticated writes; entries that fail to convert are skipped silently by
                    // the empty catch.
                    var ftpConnectInfo = (FtpConnectInfo)XmlConverter.XmlToClassObject(m.Description, typeof(FtpConnectInfo));
                    comboBoxRecent.Items.Add(ftpConnectInfo);
                }
                catch
                {
                }
            }
            _Suspended = false;
        }

        private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended)
                return;

            // The type test skips a null selection, such as the one caused when the provider
            // handler clears SelectedItem.
            if (comboBoxRecent.SelectedItem is FtpConnectInfo)
            {
                var recent = comboBoxRecent.SelectedItem as FtpConnectInfo;

                SetInitialValuesForCPServerConnection(recent);

                // Assigning a new FtpConnectInfo built from the entry triggers one refresh through
                // the setter. UnsetRoot then clears any root stored with the entry, and the final
                // RefreshControl redraws the form with the cleared root.
                Connection = new FtpConnectInfo(recent);
                UnsetRoot();
                UpdateButtons();
                RefreshControl();
            }
        }

        private void SetInitialValuesForCPServerConnection(FtpConnectInfo info)
        {
            // Only CPServer entries copy Url and Port into the current Connection; other providers
            // leave it unchanged.
            if (info.ProviderType == FSProviderType.CPServer)
            {
                Connection.Url = info.Url;
                Connection.Port = info.Port;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxConnectionName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void TextBoxConnectionName_TextChanged(object sender, EventArgs e)
        {
            if (_Suspended)
                return;

            // Writes the typed name straight into the connection without a refresh.
            Connection.sharedConnectionName = textBoxConnectionName.Text;
        }

        private void EnumComboBoxAuthType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended)
                return;

            BaseUserControlWPF.CheckRTL = true;
            // The combo holds enum names added by FillCombo, so Enum.Parse turns the selected
            // string back into the value; for example "SharedAccessSignature" gives
            // AuthenticationMethod.SharedAccessSignature.
            Connection.Authentication.AuthenticationMethod =
                (AuthenticationMethod)Enum.Parse(typeof(AuthenticationMethod), (string)enumComboBoxAuthType.SelectedItem);
        }

        private void EnumComboBoxProvider_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Suspended)
                return;

            // The provider combo holds display descriptions, not enum names, so the selection is
            // mapped back with GetValueForDescription.
            string selection = comboBoxProvider.SelectedItem?.ToString();

            // Suspending first means the Connection setter below only stores the new object and
            // does not refresh. Clearing the recent selection also returns early. RefreshControl
            // at the end redraws the form, and its finally clears _Suspended again.
            _Suspended = true;
            // Switching provider discards all previous settings: authentication is new, and the
            // root is empty.
            Connection = new FtpConnectInfo
            {
                ProviderType = (FSProviderType)EnumProcessor.GetValueForDescription(typeof(FSProviderType), selection),
                Authentication = new WebAuthentication(),
                RootPath = string.Empty
            };

            comboBoxRecent.SelectedItem = null;

            UpdateButtons();
            RefreshControl();
        }

        private void FillCombos()
        {
            // Items are provider descriptions in the order GetReleasedCloudProvider returns them.
            comboBoxProvider.Items.Clear();
            foreach (FSProviderType v in GetReleasedCloudProvider())
            {
                comboBoxProvider.Items.Add(v.GetDescription());
            }

            FillAuthCombo();
        }

        private void FillAuthCombo()
        {
            FillCombo(enumComboBoxAuthType, typeof(AuthenticationMethod));

            // With a null Connection or Authentication, the selection becomes null and nothing is
            // selected.
            enumComboBoxAuthType.SelectedItem = Connection?.Authentication?.AuthenticationMethod.ToString();
        }

        private void FillCombo(ComboBox box, Type enumType)
        {
            box.Items.Clear();
            // Enum.GetNames returns the names ordered by their underlying values, so the combo
            // follows that order.
            foreach (var name in Enum.GetNames(enumType))
            {
                box.Items.Add(name);
            }
        }

        private void RefreshControl()
        {
            try
            {
                // The finally block always clears _Suspended, even if a step throws. This also
                // ends a suspension the caller set, which the provider handler relies on.
                _Suspended = true;
                // The provider is shown by its description, matching what FillCombos put into the
                // combo.
                comboBoxProvider.SelectedItem = EnumProcessor.GetDescription(typeof(FSProviderType), Connection.ProviderType);
                textBoxRootPath.Text = Connection?.RootPath;
                textBoxConnectionName.Text = Connection.sharedConnectionName;

                // show connection properties only if a provider is selected
                UpdateConnectionPropertiesTab();

                RefreshProviderControls();
            }
            finally
            {
                _Suspended = false;
            }
        }

        private void UpdateConnectionPropertiesTab()
        {
            // Hides the connection properties whenever the provider combo ends up with no
            // selection.
            if (comboBoxProvider.SelectedItem == null)
            {
                groupBoxConnectionProperties.Visibility = Visibility.Collapsed;
                return;
            }

            groupBoxConnectionProperties.Visibility = Visibility.Visible;
        }

        private void RefreshProviderControls()
        {
            // A new child control is built on every refresh and given Connection. FTP and SFTP set
            // the protocol first so the child sees the right one. File and Copied get no child,
            // and any other provider falls back to the generic host and credentials boxes.
            var type = Connection.ProviderType;
            switch (type)
            {
                case FSProviderType.AmazonS3:
                    var control = new S3ProviderCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(control);
                    ConnectionTester.IsEnabled = true;
                    break;
                case FSProviderType.Sharepoint:
                    var sharepointControl = new SharepointProviderCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(sharepointControl);
                    break;
                case FSProviderType.Azure:
                    var sasControl = new AzureProviderCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(sasControl);
                    ConnectionTester.IsEnabled = true;
                    break;
                case FSProviderType.GoogleCloudStorage:
                    var googleCloudControl = new GoogleCloudProviderCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(googleCloudControl);
                    // The Google child also reports authentication-method changes, which clear the
                    // root through UnsetRoot.
                    googleCloudControl.OnAuthicationMethodChanged += WebConnectionControl2_OnAuthenticationMethodChanged;
                    ConnectionTester.IsEnabled = true;
                    break;
                case FSProviderType.Ftp:
                    Connection.Protocol = FtpProtocol.Ftp;
                    var ftpControl = new FTPCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(ftpControl);
                    break;
                case FSProviderType.CPServer:
                    var cpControl = new LorlaviaProviderCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(cpControl);
                    break;
                case FSProviderType.SSHFtp:
                    Connection.Protocol = FtpProtocol.Sftp;
                    var sftpControl = new SFTPCloudConnectionControlWPF { Connection = Connection };
                    AddProviderControl(sftpControl);
                    break;
                case FSProviderType.File:
                case FSProviderType.Copied:
                    // No child control is placed here, so groupBoxProviderCredentials keeps
                    // whatever content it had.
                    groupBoxHostInfo.Visibility = Visibility.Hidden;
                    groupBoxCustomCredentials.Visibility = Visibility.Hidden;
                    ConnectionTester.IsEnabled = false;
                    break;
                default:
                    FillAuthCombo();
                    groupBoxHostInfo.Visibility = Visibility.Visible;
                    // The provider's description is prefixed to the localized HostInfo text,
                    // replacing the header set by LocalizeStrings.
                    groupBoxHostInfo.Header = type.GetDescription() + Localizable.Strings.HostInfo;
                    groupBoxProviderCredentials.Visibility = Visibility.Hidden;
                    groupBoxCustomCredentials.Visibility = Visibility.Visible;
                    ConnectionTester.IsEnabled = true;
                    break;
            }
        }

        private void AddProviderControl(UserControl control)
        {
            // Hides the generic host and credentials boxes so only the provider child is shown.
            groupBoxHostInfo.Visibility = Visibility.Hidden;
            groupBoxCustomCredentials.Visibility = Visibility.Hidden;
            groupBoxProviderCredentials.Content = null;
            // The cast below throws InvalidCastException unless every child passed here implements
            // ICloudControl. Each call subscribes the authenticated handler on the new child only.
            groupBoxProviderCredentials.Content = control;
            groupBoxProviderCredentials.Visibility = Visibility.Visible;
            ((ICloudControl)control).OnAuthenticated += WebConnectionControl2_OnAuthenticated;
        }

        private void ConnectionTester_Click(object sender, RoutedEventArgs e)
        {
            // Only success is reported here; TestConnection already shows its own message or error
            // on failure.
            if (TestConnection())
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.ConnectionIsSuccessful1.Text);
            }
        }

        public bool TestConnection()
        {
            // Compares the header with the literal "Local", the same text
            // tabControl_SelectionChanged checks. On that tab a local File connection is built and
            // true is returned without connecting.
            if (tabControl.SelectedItem is TabItem tabItem && tabItem.Header.Equals("Local"))
            {
                CreateLocalConnectionObject();
                return true;
            }

            // File and Copied have nothing to test, so the user is asked to choose a provider.
            if (Connection.ProviderType == FSProviderType.File || Connection.ProviderType == FSProviderType.Copied)
            {
                InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.PleaseSelectAProviderFirst.Text);
                return false;
            }

            if (groupBoxProviderCredentials.Content is ICloudControl control)
            {
                // The child's name takes precedence. For FTP and SFTP, when it is blank, the name
                // falls back to the text box after the host, credentials, details and port are
                // copied over.
                Connection.sharedConnectionName = control.Connection.sharedConnectionName;

                if (control is FTPCloudConnectionControlWPF or SFTPCloudConnectionControlWPF)
                {
                    Connection.Url = control.Connection.Url;
                    Connection.Authentication.UserName = control.Connection.UserName;
                    Connection.Authentication.Password = control.Connection.Password;
                    Connection.Details = control.Connection.Details;
                    Connection.Port = control.Connection.Port;
                    Connection.sharedConnectionName = string.IsNullOrWhiteSpace(Connection.sharedConnectionName) ? textBoxConnectionName.Text : Connection.sharedConnectionName;
                }
            }

            if (Connection == null)
            {
                return false;
            }

            try
            {
                // try to connect
                Cursor = Cursors.Wait;

                // Any exception from the credential check, from creating the connection or from
                // the test goes to the catch below. There the error is shown and false is
                // returned.
                _Connection.GetProvider().CheckForEmptyCredential(Connection);
                using IFSConnection conn = _Connection.GetProvider()?.CreateConnection(_Connection, false);

                // The using declaration disposes conn at the end of the try block, after the test
                // has run.
                conn.TestConnection();
            }
            catch (Exception ex)
            {
                // The cursor is reset on both the failure and success paths so it never stays on
                // Wait.
                Cursor = Cursors.Arrow;
                InfoBoxWPF.ShowError(Window.GetWindow(this), ex);
                return false;
            }

            Cursor = Cursors.Arrow;
            return true;
        }

        private void WebConnectionControl2_OnAuthenticated(object sender, EventArgs e)
        {
            // Only S3 and Lorlavia children copy fields back: S3 copies the consumer key and
            // secret, and Lorlavia copies the access token, Url and Port. Other children rely on
            // the values already in Connection.
            if (sender is S3ProviderCloudConnectionControlWPF s3Control)
            {
                _Connection.Authentication.ConsumerKey = s3Control.Connection.Authentication.ConsumerKey;
                _Connection.Authentication.ConsumerSecret = s3Control.Connection.Authentication.ConsumerSecret;
            }
            else if (sender is LorlaviaProviderCloudConnectionControlWPF cpControl)
            {
                _Connection.Authentication.AccessToken = cpControl.Connection.Authentication.AccessToken;
                _Connection.Url = cpControl.Connection.Url;
                _Connection.Port = cpControl.Connection.Port;
            }

            // The root is cleared after every authentication, and the refresh then shows it empty.
            Connection.RootPath = string.Empty;

            RefreshControl();

            // Records the connection as XML, which FillRecentCombo reads back. The label is the
            // provider description with the shared name appended without a separator, for example
            // a description followed by "Backup".
            JaldaLinContext.UserContext.AddMruInstance(MruTagName,
                XmlConverter.ClassObjectToXml(_Connection),
                _Connection.ProviderType.GetDescription() + _Connection.sharedConnectionName);
        }

        private void CreateLocalConnectionObject()
        {
            // Assigning through the setter refreshes the form with the File provider and the
            // "Local" name.
            Connection = new FtpConnectInfo()
            {
                sharedConnectionName = "Local",
                ProviderType = FSProviderType.File
            };

            // FilePath is read only when set; otherwise RootPath stays unset.
            if (filePathTextBoxAndButtonControl1.FilePath != null)
            {
                Connection.RootPath = filePathTextBoxAndButtonControl1.FilePath.Path;
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonBrowseRoot control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ButtonBrowseRoot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Browsing for a root is not offered with SharedAccessSignature authentication.
                if (Connection.Authentication.AuthenticationMethod == AuthenticationMethod.SharedAccessSignature)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.FeatureNotAvailableAuthenticatonSAS.Text);
                    return;
                }

                // The connection must test successfully before the browser opens, so a browser is
                // never shown for a failing connection.
                if (!TestConnection())
                    return;

                var fileBrowserHandler = new CachedFileBrowserHandler { UseRoot = false };
                var fileContext = new SimpleFileContext(null);
                // A temporary file context is created with the connection registered under the key
                // "CloudConnection".
                fileContext.AddFileConnectionInfo("CloudConnection", Connection);

                // Saved because the initializer below overwrites the shared name with the context
                // key, so the browser can find the connection.
                var originalConnectionName = Connection.sharedConnectionName;

                var browser = new FormRootDirectoryCloudBrowserWPF
                {
                    FileBrowserHandler = fileBrowserHandler,
                    ConnectionName = Connection.sharedConnectionName = "CloudConnection",
                    FileContext = fileContext,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Window.GetWindow(this)
                };
                // ShowDialog blocks until the browser closes.
                browser.ShowDialog();

                // Restores the user's name before the result is checked, so it is restored on both
                // cancel and OK.
                Connection.sharedConnectionName = originalConnectionName;

                if (browser.DialogResult != true)
                    return;

                // Only an OK result writes the chosen path, to both the connection and the text
                // box.
                SetRoot(browser.FilePathString);
            }
            catch (Exception Ex)
            {
                InfoBoxWPF.ShowError(Ex);
            }
        }

        public void WebConnectionControl2_OnAuthenticationMethodChanged()
        {
            // Clears the root both in the connection and on screen.
            UnsetRoot();
        }

        private void UnsetRoot()
        {
            // Writes the field directly, so no refresh rebuilds the provider child.
            _Connection.RootPath = string.Empty;
            textBoxRootPath.Text = string.Empty;
        }

        private void SetRoot(string filePathString)
        {
            _Connection.RootPath = filePathString;
            textBoxRootPath.Text = filePathString;
        }


        private List<FSProviderType> GetReleasedCloudProvider()
        {
            // The order of additions sets the provider combo's order.
            List<FSProviderType> gaCloudProviderList = new List<FSProviderType>();

            gaCloudProviderList.Add(FSProviderType.Azure);
            gaCloudProviderList.Add(FSProviderType.AmazonS3);
            gaCloudProviderList.Add(FSProviderType.Sharepoint);

            // Google Cloud Storage is offered only when the current license package is QA or
            // experimental.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                gaCloudProviderList.Add(FSProviderType.GoogleCloudStorage);
            }

            gaCloudProviderList.Add(FSProviderType.Azure);
            gaCloudProviderList.Add(FSProviderType.Ftp);
            gaCloudProviderList.Add(FSProviderType.SSHFtp);

            // CPServer is likewise offered only for QA or experimental packages.
            if (JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental)
            {
                gaCloudProviderList.Add(FSProviderType.CPServer);
            }


            return gaCloudProviderList;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // RefreshProviderControls later replaces this header with a provider-specific one for
            // generic providers.
            groupBoxHostInfo.Header = Localizable.Controls.FtpConnectionControl_groupBox1_Text;
            tabPage1.Header = Localizable.Controls.RealTimeJobControl_CoumnServer_HeaderText;
            groupBoxCustomCredentials.Header = Localizable.Controls.Credentials;
            ConnectionTester.Content = Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
            labelBrowseRoot.Content = Localizable.Controls.LabelBrowseRoot_Text;
            buttonBrowseRoot.Content = Localizable.Controls.Browse;
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The header is compared with the literal "Local", the same check TestConnection uses.
            if ((tabControl.SelectedItem as TabItem)?.Header?.ToString() == "Local")
            {
                // The picker is built once; later selections return early, so the chosen path is
                // kept.
                if (filePathTextBoxAndButtonControl1 != null)
                    return;
                filePathTextBoxAndButtonControl1 = new FilePathTextBoxAndButtonControlWPF()
                {
                    IsDirectory = IsDirectory
                };
                Grid.SetColumn(filePathTextBoxAndButtonControl1, 1);
                // Inserted at index 1 of localGrid in column 1, next to the tab's existing
                // content.
                localGrid.Children.Insert(1, filePathTextBoxAndButtonControl1);
            }
        }
    }
}
