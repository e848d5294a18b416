/*
 * Edits a Cassandra connection held in DbInfo. Each input's change handler writes its value into
 * DbInfo unless _Refreshing is set. RefreshView, AssignOldPortNumber and FillKeyspaces set that
 * flag while they push values into the controls, so those writes are not echoed back. The DbInfo
 * getter and setter never leave a null object: they create a NoSql Cassandra DatabaseInfo instead.
 * Keyspaces are fetched over a new CassandraConnection each time the dropdown opens. The test and
 * additional-info buttons open dialogs that work on the same DbInfo.
 */
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.UserInterface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static Selmerel.WindowsControls.InfoBoxWPF;

namespace Selmerel.WindowsControls
{
    public partial class CassandraConnectionControlWPF : BaseUserControlWPF, Selmerel.UserInterface.IConnectionDbControl, INoSqlControl
    {
        private DatabaseInfo _DbInfo;
        private List<string> _KeyspaceList = new List<string>();
        /// <summary>
        /// Guard flag that mutes every change handler while code, rather than the user, is setting
        /// control values.
        /// </summary>
        private bool _Refreshing;
        /// <summary>
        /// Shown and stored when DbInfo.Port is 0, that is, when no port has been set.
        /// </summary>
        private const int _DefaultPort = 9042;

        public CassandraConnectionControlWPF()
        {
            InitializeComponent();

            textBoxUserID.TextChanged += TextBoxUserName_TextChanged;
            textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
            textBoxServerName.TextChanged += TextBoxServerName_TextChanged;
            textBoxPort.TextChanged += TextBoxPort_TextChanged;
            checkBoxUseSSL.Click += CheckBoxUseSSL_CheckedChanged;
            comboBoxKeyspace.SelectionChanged += ComboBoxKeyspace_SelectedIndexChanged;
            comboBoxKeyspace.DropDownOpened += ComboBoxKeyspace_DropDown;
        }

        /// <summary>
        /// Being async void, this handler cannot pass exceptions to the caller; FillKeyspaces
        /// catches them itself.
        /// </summary>
        private async void ComboBoxKeyspace_DropDown(object sender, EventArgs e)
        {
            await FillKeyspaces();
        }

        private void ComboBoxKeyspace_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While FillKeyspaces has only the loading placeholder in the list, clearing and
            // refilling the items raises selection changes that must not overwrite the stored
            // keyspace.
            if (_Refreshing || comboBoxKeyspace.Items.Contains(Localizable.Controls.LoadingText))
            {
                return;
            }

            if (comboBoxKeyspace?.SelectedItem != null)
            {
                DbInfo.Keyspace = comboBoxKeyspace?.SelectedItem?.ToString();
            }
        }

        private void TextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.User = textBoxUserID.Text;
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.Password = textBoxPassword.Password;
        }

        private void TextBoxServerName_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            DbInfo.Server = textBoxServerName.Text;
        }

        private void TextBoxPort_TextChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }

            string value = textBoxPort.Text.Trim();

            try
            {
                // Empty or blank text is turned into ArgumentNullException so that it takes its
                // own catch branch with the "provide a port" message.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentNullException();
                }
                // "abc" raises FormatException and "99999999999" raises OverflowException; both
                // revert the box. Any value that fits an int, such as 70000, is stored as is.
                int port = Convert.ToInt32(value);
                DbInfo.Port = port;
            }
            catch (FormatException)
            {
                ShowError(string.Format(Localizable.Messages.P0IsNotAValidValueForThePortNumber_PleaseProvideWithAValidPortNumber.Text, value));
                AssignOldPortNumber();
            }
            catch (OverflowException)
            {
                ShowError(string.Format(Localizable.Messages.P0IsNotAValidValueForThePortNumber_PleaseProvideWithAValidPortNumber.Text, value));
                AssignOldPortNumber();
            }
            catch (ArgumentNullException)
            {
                ShowError(Localizable.Messages.ProvideAValidPortNumber.Text);
                AssignOldPortNumber();
            }
        }

        /// <summary>
        /// Puts the last accepted DbInfo.Port back into the box with the guard set, so this write
        /// does not run the port handler again.
        /// </summary>
        private void AssignOldPortNumber()
        {
            _Refreshing = true;
            textBoxPort.Text = DbInfo.Port.ToString();
            _Refreshing = false;
        }

        private void CheckBoxUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
            {
                return;
            }
            DbInfo.UseSSL = checkBoxUseSSL.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Loads the keyspaces when the dropdown opens: shows a loading placeholder, awaits the
        /// list, replaces the items and then reselects the stored keyspace. If the stored keyspace
        /// is not in the list, IndexOf gives -1, which clears the selection. If loading fails, the
        /// keyspace is cleared, the message is shown and focus returns to the combobox.
        /// </summary>
        private async Task FillKeyspaces()
        {
            if (_Refreshing)
            {
                comboBoxKeyspace.IsDropDownOpen = false;
                return;
            }
            try
            {
                comboBoxKeyspace.Items.Clear();
                comboBoxKeyspace.Items.Add(Localizable.Controls.LoadingText);
                // Uses the current server, port, user and SSL values from DbInfo, so edits made in
                // the text boxes apply on the next dropdown open.
                _KeyspaceList = await new CassandraConnection(DbInfo).GetKeyspacesListAsync();
                comboBoxKeyspace.Items.Clear();
                _KeyspaceList.ToArray().ForEach(e =>
                {
                    comboBoxKeyspace.Items.Add(e);
                });

                if (!string.IsNullOrEmpty(DbInfo.Keyspace))
                {
                    // Setting SelectedIndex fires SelectionChanged; the guard keeps that event
                    // from rewriting DbInfo.Keyspace.
                    _Refreshing = true;
                    comboBoxKeyspace.SelectedIndex = comboBoxKeyspace.Items.IndexOf(DbInfo.Keyspace);
                    _Refreshing = false;
                }
            }
            catch (Exception ex)
            {
                // Clears the keyspace so that a value which could not be confirmed against the
                // server is not kept.
                DbInfo.Keyspace = string.Empty;
                ShowError(ex.Message);
                comboBoxKeyspace.Focus();
            }
        }

        /// <summary>
        /// Copies every DbInfo field into the controls with the handlers muted. The stored keyspace
        /// is added as a single item so the combobox can show it before the full list is fetched.
        /// </summary>
        private void RefreshView()
        {
            _Refreshing = true;
            textBoxUserID.Text = DbInfo?.User;
            textBoxServerName.Text = DbInfo?.Server;
            textBoxPassword.Password = DbInfo?.Password;

            if (!string.IsNullOrEmpty(DbInfo?.Keyspace))
            {
                comboBoxKeyspace.Items.Add(DbInfo?.Keyspace);
                comboBoxKeyspace.SelectedItem = DbInfo?.Keyspace;
            }

            SetPort();

            checkBoxUseSSL.IsChecked = DbInfo?.UseSSL ?? false;
            _Refreshing = false;
        }

        private void SetPort()
        {
            // Example: Port 0 shows "9042", and the next line stores 9042 back, so DbInfo matches
            // the box; Port 5000 stays "5000".
            textBoxPort.Text = DbInfo?.Port == 0 ? _DefaultPort.ToString() : DbInfo?.Port.ToString();
            if (DbInfo != null)
            {
                DbInfo.Port = int.Parse(textBoxPort?.Text);
            }
        }

        /// <summary>
        /// Always returns an object: a missing value becomes a new Cassandra NoSql DatabaseInfo.
        /// Every set, including a null one, reloads the controls through RefreshView.
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get
            {
                if (_DbInfo == null)
                {
                    _DbInfo = new DatabaseInfo
                    {
                        IsNoSql = true,
                        NoSqlProvider = NoSqlProviderType.Cassandra
                    };
                }
                return _DbInfo;
            }
            set
            {
                if (value == null)
                {
                    _DbInfo = new DatabaseInfo
                    {
                        IsNoSql = true,
                        NoSqlProvider = NoSqlProviderType.Cassandra
                    };
                }
                else
                {
                    _DbInfo = value;
                }
                RefreshView();
            }
        }

        public DataProviderType ProviderType { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool AskForDatabaseName { get; set; }

        public bool ShowSchema { get; set; }

        public IProvidesFileContext FileContextProvider { get; set; }

        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseSelected;
        public event Selmerel.UserInterface.ConnectionControlEventHandler DatabaseModified;

        /// <summary>
        /// Sets this control's captions first, then lets the base class localize its own parts.
        /// </summary>
        protected override void LocalizeStrings()
        {
            lblUser.Content = Localizable.Controls.UserName;
            lblPassword.Content = Localizable.Controls.Password;
            lblKeyspace.Content = Localizable.Controls.Keyspaces;
            lblPort.Content = Localizable.Controls.BaseConnectionControl_labelPort_Text;
            lblServer.Content = Localizable.Strings.ServerName;
            
            buttonAdditionalConnectionInfo.Content = Localizable.Controls.SapConnectionControl_buttonAdditionalConnectionInfo_Text;
            buttonTestConnection.Content = Localizable.Controls.BaseConnectionControl_buttonTestConnection_Text;
            
            base.LocalizeStrings();
        }

        /// <summary>
        /// Delegates the checks to CassandraConnection.GetVerificationError. Any non-empty message
        /// is shown and the result is false; an empty message means the details pass.
        /// </summary>
        public bool AreCredentialsValid(DatabaseInfo dbInfo, bool checkDatabase)
        {
            string message = CassandraConnection.GetVerificationError(dbInfo, checkDatabase);

            if (!string.IsNullOrEmpty(message))
            {
                ShowError(message);
                return false;
            }
            return true;
        }

        private void ButtonTestConnection_Click(object sender, EventArgs e)
        {
            // Validation includes the database check, while the tester dialog itself is told not
            // to check for a database.
            if (!AreCredentialsValid(DbInfo, true)) return;

            var tester = new DataSourceTesterFormWPF(new CassandraConnectionTesterWPF())
            {
                CheckForDatabase = false,
                DatabaseInfo = DbInfo
            };
            tester.ShowDialog();
        }

        private void ButtonAdditionalConnectionInfo_Click(object sender, EventArgs e)
        {
            CassandraFormAdditionalInfoWPF cassandraFormAdditionalInfo = new CassandraFormAdditionalInfoWPF();
            // The dialog clones this object and copies the additional fields back to it only when
            // OK is pressed.
            cassandraFormAdditionalInfo.CurrentInstance = DbInfo;
            cassandraFormAdditionalInfo.ShowDialog();
        }

        public void TestConnection()
        {
            // Shows any verification message, then runs the connection test on the same DbInfo.
            AreCredentialsValid(DbInfo, true);
            new CassandraConnection(DbInfo).TestConnection();
        }
    }
}
