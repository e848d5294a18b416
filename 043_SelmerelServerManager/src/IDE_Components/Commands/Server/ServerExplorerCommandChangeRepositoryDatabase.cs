/*
 * Asynchronous command that lets the user pick a new repository database for the connected server
 * and applies it. PerformAsync opens a connection dialog preloaded with the server's current
 * database. On OK it passes the choice to SaveDbInfo through the shared ServerDbInfo property.
 * SaveDbInfo refuses cluster-less databases on client-cluster products. Otherwise it saves the
 * settings, refreshes the client's server settings, reports success and reinitialises the AI chat
 * client.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Selmerel.ServerManager.IDE_Components.Commands.Server
{
    class ServerExplorerCommandChangeRepositoryDatabase : ServerCommandRepositoryBase
    {
        public ServerExplorerCommandChangeRepositoryDatabase()
        {
            Descriptor = Localizable.Commands.ServerExplorerCommandChangeRepositoryDatabase;
            var img = IconManager.GetImage(Localizable.Images.ChangeCluster16);
            MenuImage = img;
            ToolbarImage = img;
            IsAsync = true;
        }

        public override bool PopupEnabled
        {
            get
            {
                return Server?.IsConnected == true;
            }
        }

        public override bool Enabled
        {
            get
            {
                return !IsServerDown();
            }
        }

        /// <summary>
        /// Holds the server's current database after GetDbConnectionUI, then the user's choice once
        /// the dialog is accepted; SaveDbInfo reads it.
        /// </summary>
        private DatabaseInfo ServerDbInfo { get; set; }

        protected override async Task PerformAsync()
        {
            var connectionForm = await GetDbConnectionUI();
            if (connectionForm.ShowDialog() == true)
            {
                ServerDbInfo = connectionForm.CurrentInstance.DatabaseInfo;
                await SaveDbInfo();
            }
        }

        private async Task SaveDbInfo()
        {
            // On a client-cluster product the chosen database must already carry cluster
            // configuration; otherwise only a warning is shown and nothing is saved.
            if (JaldaLinContext.ProductType == ProductType.ClientCluster 
                && !ServerDbInfo.IsClientClusterDbConfigured())
            {
                ShowWarning();
                return;
            }
            await SaveInfoAndRefreshServerSettings(ServerDbInfo);
            ShowSuccess();
            await IdeManager.Instance.AiClient.ChatClient.InitializeAsync();
        }

        private void ShowSuccess()
        {
            InfoBoxWPF.ShowMessage(Localizable.Messages.SuccessfullyUpdatedTheDatabaseClusterRepository.Text);
        }
        private void ShowWarning()
        {
            InfoBoxWPF.ShowValidation(Localizable.Messages.ThisDatabaseDoesNotAppearToHaveAClusterDatabase_PleaseBuildTheClusterDatabaseUsingTheCommandUnderServerTopMenuItemAndTryAgain.Text);
        }

        private static async Task SaveInfoAndRefreshServerSettings(DatabaseInfo dbInfo)
        {
            // Without an async current server proxy nothing is saved or refreshed here.
            if (JaldaLinContext.Client.Servers.CurrentAsync is null)
                return;
            var serverProxy = JaldaLinContext.Client.Servers.CurrentAsync;
            await serverProxy.SaveServerDatabaseInfoAsync(dbInfo);
            // After the database switch the general connect properties are loaded and saved back
            // unchanged; their CompressResponse value is then compared with the client's.
            var serverConnectProperties = await serverProxy.LoadServerConnectPropertiesGeneralAsync();
            await serverProxy.SaveServerConnectPropertiesGeneralAsync(serverConnectProperties);

            // Example: client Compressed false and server CompressResponse true give change =
            // true, so the new flag is stored and CheckConnectivity is told it changed; equal
            // values pass false.
            var change = !JaldaLinContext.Client.Servers.Compressed.Equals(serverConnectProperties.CompressResponse);
            JaldaLinContext.Client.Servers.Compressed = serverConnectProperties.CompressResponse;
            JaldaLinContext.Client.Servers.CheckConnectivity(change);

            JaldaLinContext.Client.Servers.Current.RefreshClusterSettings();
        }

        private async Task<FormConnectionCollWPF> GetDbConnectionUI()
        {
            var connectionForm = new FormConnectionCollWPF
            {
                DataProviderTypeFilter = JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders().ToList(),
                MruTag = Selmerel.BaseControls.Common.DefaultManager.ConnectionMru,
                AskForDatabaseName = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // The current database is loaded before the dialog opens and wrapped in a DataSource,
            // so the form starts from the server's existing settings.
            ServerDbInfo = await ServerAsync.LoadServerDatabaseInfoAsync();
            var currentInstance = new DataSource(ServerDbInfo);

            connectionForm.CurrentInstance = currentInstance;
            connectionForm.ShowSchema = true;

            return connectionForm;
        }

    }
}
