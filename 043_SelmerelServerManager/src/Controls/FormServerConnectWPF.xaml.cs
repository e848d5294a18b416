/*
 * Dialog for choosing and testing a server connection. On Loaded it fills a recent-connections
 * combo from the user's ServerLogon list, loads the stored default connection and pushes it into
 * the registration control, and picking a recent entry does the same. When the control publishes a
 * successful connection, the dialog may log out the current user, then makes the connection the
 * current server and records it as most recent and as default. _ModifiedByRefresh keeps the combo
 * handler from reacting to changes the code makes itself.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;
using System;
using System.Windows.Controls;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormServerConnectWPF : BaseWindowWpf
    {
        /// <summary>
        /// This flag is true while code refills the combo or pushes a connection into the control,
        /// so selection events raised then are ignored.
        /// </summary>
        protected bool _ModifiedByRefresh;

        public bool ReplaceCurrentServer { get; set; }

        public ServerConnection ServerConnection { get; set; }

        public FormServerConnectWPF()
        {
            InitializeComponent();
            Icon = IconManager.GetIcon(Localizable.Images.LorlaviaMulti1);
            ServerConnection = new ServerConnection();
            transferServerRegistrationControlWpf.ConnectionResultPublished += ServerRegistrationControl_ConnectionResultPublished;
            transferServerRegistrationControlWpf.ServerConnection = ServerConnection;
            transferServerRegistrationControlWpf.MustConnect = false;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            comboBoxRecent.SelectionChanged += comboBoxRecent_SelectedIndexChanged;
            FillRecentCombo(comboBoxRecent);
            LoadDefaultServerConnection();
            RefreshView();
        }

        private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            transferServerRegistrationControlWpf.ConnectionResultPublished -= ServerRegistrationControl_ConnectionResultPublished;
            comboBoxRecent.SelectionChanged -= comboBoxRecent_SelectedIndexChanged;
        }

        protected void FillRecentCombo(ComboBox recentConnectionComboBox)
        {
            _ModifiedByRefresh = true;

            recentConnectionComboBox.Items.Clear();
            // Each MRU entry's Description holds a ServerConnection serialized as XML.
            var serverConnections = JaldaLinContext.Client.UserContext.GetListForDisplay("ServerLogon");
            foreach (MruItem item in serverConnections)
            {
                try
                {
                    var connection = (ServerConnection)XmlConverter.XmlToClassObject(item.Description, typeof(ServerConnection));
                    recentConnectionComboBox.Items.Add(connection);
                }
                catch
                {
                    //Exception loading MRU
                }
            }

            // The items are ServerConnection objects, so the combo shows each one's URI.
            recentConnectionComboBox.DisplayMemberPath = nameof(ServerConnection.URI);

            _ModifiedByRefresh = false;
        }

        protected void LoadDefaultServerConnection()
        {
            // A null default gives a blank connection. This method only sets the property;
            // RefreshView pushes it into the control.
            string serverDefaultXml = DefaultManager.GetDefault("ServerLogon");
            if (serverDefaultXml != null)
            {
                ServerConnection = (ServerConnection)XmlConverter.XmlToClassObject(serverDefaultXml, typeof(ServerConnection));
            }
            else
            {
                ServerConnection = new ServerConnection();
            }
        }

        protected void SetMru()
        {
            // The connection is stored under ServerLogon twice: once as an MRU entry keyed by URI,
            // which FillRecentCombo reads back, and once as the default, which
            // LoadDefaultServerConnection reads the next time the dialog opens.
            JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance("ServerLogon", ServerConnection.URI,
                XmlConverter.ClassObjectToXml(ServerConnection), null);

            DefaultManager.SetDefault("ServerLogon", XmlConverter.ClassObjectToXml(ServerConnection));
        }

        private void ServerRegistrationControl_ConnectionResultPublished(object sender, ConnectionStatusEventArgs e)
        {
            if (e.ConnectionSucceeded)
            {
                DialogResult = true;
                // The connection is taken from the control, since that is the one it connected
                // with.
                ServerConnection = transferServerRegistrationControlWpf.ServerConnection;
                if (ReplaceCurrentServer)
                {
                    // Logout happens before CurrentServerUri changes, so it targets the server
                    // being replaced. It also clears the auth token and marks logon as bypassed.
                    LogoutUser();
                }

                JaldaLinContext.Client.Servers.CurrentServerUri = ServerConnection.URI;

                // In monolith mode the same URI also becomes the multitenant server URI.
                if (JaldaLinContext.RunMonolithServer)
                {
                    JaldaLinContext.MultiTenantServerUri = ServerConnection.URI;
                }

                SetMru();
            }
            else
            {
                DialogResult = false;
            }

            Close();
        }

        private void LogoutUser()
        {
            var selectedServer = JaldaLinContext.Client.Servers.Current;
            // With no current server the server logout is skipped, but the token and logon status
            // are still reset.
            selectedServer?.LogoutUser();

            JaldaLinContext.UserAccess.AuthToken = "";
            JaldaLinContext.Client.UserContext.LogonStatus = LogonStatus.Bypassed;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            transferServerRegistrationControlWpf.TestButtonText = Localizable.Controls.Connect;
            labelServer.Content = Localizable.Controls.ServerRegistrationControl_navigationBarPanel1_Text;
            Title = Localizable.Strings.ConnectToServer;
        }

        private void comboBoxRecent_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            // A null selection sets ServerConnection to null, and RefreshView then leaves the
            // control unchanged.
            ServerConnection = (ServerConnection)comboBoxRecent.SelectedItem;
            RefreshView();
        }

        private void RefreshView()
        {
            if (ServerConnection == null)
            {
                return;
            }
            _ModifiedByRefresh = true;
            transferServerRegistrationControlWpf.ServerConnection = ServerConnection;
            _ModifiedByRefresh = false;
        }
    }
}
