/*
 * Hidden asynchronous command that builds the multitenant repository schema in a chosen database.
 * It then records that database as the tenant database on both the landlord server and the current
 * transfer server. It asks for a landlord connection only when none is stored in the user options,
 * then takes a database from the inherited GetDbInfo and a confirmation that an existing
 * repository will be reset. Scripts run first and the two config writes follow, so a
 * DbProviderException at any step skips everything after it and is shown as an error.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Localization;
using Selmerel.ServerManager.Controls;
using Selmerel.Sdk;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Windows;

namespace Selmerel.ServerManager.MultitenantLandlordServerCommands
{
    class MultitenantLandlordServerCommandBuildMultiTenantRepository : ServerCommandRepositoryBase
    {
        public override bool Enabled
        {
            get { return JaldaLinContext.Client.AllowTenantAdministration; }
        }

        public override bool PopupEnabled
        {
            get { return JaldaLinContext.Client.AllowTenantAdministration; }
        }

        public override bool Visible => false;

        public MultitenantLandlordServerCommandBuildMultiTenantRepository()
        {
            Descriptor = Localizable.Commands.ServerCommandBuildMultitenantRepository;
            var img = IconManager.GetImage(Localizable.Images.BuildCluster16);
			ToolbarImage = img; 
			MenuImage = img;
            IsAsync = true;
        }

        protected override async Task PerformAsync()
        {
            // A null connection and an empty URI both count as not configured; a stored URI skips
            // the dialog.
            if (string.IsNullOrEmpty(UserOptions.Instance.MultitenantLandlordServerConnection?.URI))
            {
                var form = new FormMultitenantLandlordServerConnectWPF
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                var dr = form.ShowDialog();

                // Only a true dialog result lets the command continue.
                if (!(bool)dr) return;
            }

            try
            {
                var dbInfo = GetDbInfo();
                if (dbInfo is null) return;

                var messageBoxResult = InfoBoxWPF.ShowYesNo(Localizable.Messages.ThisactionwillresettherepositoryifitalreadyexistsDoyouwishtocontinue.Text);
                if (messageBoxResult != MessageBoxResult.Yes) return;

                BuildRepositoryThroughClient(dbInfo);

                SaveTenantDbInfoToLandLordServer(dbInfo);

                SaveTenantDbInfoToTransferServer(dbInfo);   
            }
            catch (DbProviderException e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private void BuildRepositoryThroughClient(DatabaseInfo dbInfo)            
        {
            // All scripts share one connection, opened for transfer-server repository use and
            // closed when the using block ends.
            using (var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.TransferServerRepository))
            {
                var scripts = Repository.GetMultitenantScriptCommands(dbInfo.DataProvider, false);
                // Scripts run in the order returned for the provider. An exception from any script
                // stops the loop, so later scripts, the success message and both config writes are
                // skipped.
                scripts.ForEach(
                    script => RunQueryScript(dbInfo, script, conn)
                    );
                InfoBoxWPF.ShowMessage(Localizable.Messages.RepositorySuccessfullyBuilt.Text);
            }
        }
             
        /// <summary>
        /// Reads the landlord's multitenant config, replaces only TenantDbInfo and writes it back.
        /// This class derives from ServerCommandRepositoryBase, so it has its own copy of these
        /// helpers.
        /// </summary>
        private static void SaveTenantDbInfoToLandLordServer(DatabaseInfo dbInfo)
        {
            var landLordServerClient = new ClientForMultitenantLandlordServer(UserOptions.Instance.MultitenantLandlordServerConnection?.URI);
            var multitenantConfig = landLordServerClient.GetMultiTenantConfig();

            multitenantConfig.TenantDbInfo = dbInfo;
            landLordServerClient.SetMultiTenantConfig(multitenantConfig);

        }
        private static void SaveTenantDbInfoToTransferServer(DatabaseInfo dbInfo)
        {
            var client2 = new TransferRestServerClient(JaldaLinContext.Client.Servers.Current.ServerUri);
            var multitenantConfig = client2.GetMultiTenantConfig();

            multitenantConfig.TenantDbInfo = dbInfo;
            client2.SetMultiTenantConfig(multitenantConfig);
        }
    }
}
