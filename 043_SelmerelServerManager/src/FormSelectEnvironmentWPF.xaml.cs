/*
 * Lets the user pick a connection environment and, after confirmation, switches the client to it
 * and exits the application. The constructor fills the combo box with every ConnectionEnvironment
 * value and preselects the client's current one. The submit handler sets the new environment and
 * stores a default listener connection as both the most-recent and the default "ServerLogon"
 * entry. It then logs the user out, saves options and shuts down, so the new environment is used
 * on the next start.
 */
using System;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using ServerConstants = Selmerel.DataContracts.ServerConstants;
using DefaultManager = Selmerel.WindowsControls.DefaultManager;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for FormSelectEnvironmentWPF.xaml
    /// </summary>
    public partial class FormSelectEnvironmentWPF : BaseWindowWpf
    {
        public FormSelectEnvironmentWPF()
        {
            InitializeComponent();

            comboBoxEnvironment.ItemsSource = Enum.GetValues(typeof(ConnectionEnvironment));
            comboBoxEnvironment.SelectedItem = JaldaLinContext.Client.ConnectionEnvironment;
        }

        private void ButtonSubmit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var connectionEnvironment = (ConnectionEnvironment)comboBoxEnvironment.SelectedItem;
                var connection = new ServerConnection();

                // Declining returns before anything is changed, so environment, saved connection
                // and session stay as they were.
                if (InfoBoxWPF.ShowYesNo(Messages.YouAreSwitchingEnv.Text) != MessageBoxResult.Yes)
                    return;

                JaldaLinContext.Client.ConnectionEnvironment = connectionEnvironment;
                // The new connection targets the listener service on its default port, marked
                // disconnected, with an empty server name.
                connection.Host = ServerConstants.ListenerServiceUri;
                connection.Port = ServerConstants.ListenerServiceDefaultPortNumber;
                connection.Status = ServerConnectionStatus.Disconnected;
                connection.ServiceType = ApiService.Default;
                connection.ServerName = "";

                SetMru(connection);

                JaldaLinContext.UserAccess.LogoutUser();
                UserOptions.SaveOptions(true);

                Application.Current.Shutdown();
                Close();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Serializes the connection to XML and records it under the "ServerLogon" key twice: as an
        /// MRU entry keyed by its URI and as the stored default.
        /// </summary>
        protected void SetMru(ServerConnection connection)
        {
            JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance("ServerLogon", connection.URI, XmlConverter.ClassObjectToXml(connection));
            DefaultManager.SetDefault("ServerLogon", XmlConverter.ClassObjectToXml(connection));
        }
    }
}
