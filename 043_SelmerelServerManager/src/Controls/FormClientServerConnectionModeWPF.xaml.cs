/*
 * When OK is clicked, applies the connection mode chosen in the embedded control to the shared
 * client context and stores it. A change of connection environment logs the current user out
 * before the new environment is set. The settings are then stored as JSON under a named default,
 * and a logon entry is added to the recent-server list. Their flags are copied into the global
 * context, and the user options are saved.
 */
using System;
using System.Text.Json;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using ServerConstants = Selmerel.DataContracts.ServerConstants;

namespace Selmerel.ServerManager.Controls
{
    public partial class FormClientServerConnectionModeWPF:OKCancelDialogFormWPF
    {
        public FormClientServerConnectionModeWPF()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            base.bitmapButtonOK_Click(sender, e);

            var clientServerConnectionSettings = ClientServerConnectionModeControl.GetClientServerConnectionMode();

            // The comparison has to happen before the assignment below, because after it the old
            // environment is gone.
            if (clientServerConnectionSettings.ConnectionEnvironment != JaldaLinContext.Client.ConnectionEnvironment)
            {
                JaldaLinContext.UserAccess.LogoutUser();
            }

            JaldaLinContext.Client.ConnectionEnvironment = clientServerConnectionSettings.ConnectionEnvironment;
            
            SaveConnectionToMru();

            JaldaLinContext.Client.UserContext.DepositDefault("ClientServerConnectionSettings",
                JsonSerializer.Serialize(clientServerConnectionSettings));
            JaldaLinContext.Client.UserContext.NeedsSaving = true;
            JaldaLinContext.IsCurrentlyRunningOnCloud = clientServerConnectionSettings.RunningInCloud;
            JaldaLinContext.IsCloudDeployment = clientServerConnectionSettings.CloudMode;
            JaldaLinContext.UseAzureAuthForTenant = clientServerConnectionSettings.AzureAuth;
            JaldaLinContext.RunMonolithServer = clientServerConnectionSettings.IsMonolith;

            UserOptions.SaveOptions(true);
        }
        
        private void SaveConnectionToMru()
        {
            // The entry always points at the listener service's fixed host and default port, with
            // status NotTested, whichever mode was chosen.
            var clientServerConnectionMode = new ServerConnection()
            {
                Host = ServerConstants.ListenerServiceUri,
                Port = ServerConstants.ListenerServiceDefaultPortNumber,
                Status = ServerConnectionStatus.NotTested,
                ServiceType = ApiService.TransferService,
                ServerName = ""
            };
            
            SetMru(clientServerConnectionMode);
        }

        private void SetMru(ServerConnection connection)
        {
            // Stored twice as XML: once as a recent-list instance keyed by the connection URI, and
            // once as the ServerLogon default.
            JaldaLinContext.Client.UserContext.Personalizer.MruManager.AddInstance("ServerLogon", connection.URI, connection.ClassObjectToXml());
            DefaultManager.SetDefault("ServerLogon", connection.ClassObjectToXml());
        }
    }
}
