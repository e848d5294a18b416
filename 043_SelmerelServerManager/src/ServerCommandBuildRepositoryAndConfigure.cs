/*
 * Builds the repository like its base class and then configures the current server to use it.
 * After the user picks a connection and confirms, RunScripts builds on the thread pool and
 * RefreshServerSettings saves the database info and renews the connection settings. Only then is
 * the configured flag set, which also disables the command. On the UI thread it shows a
 * product-specific success toast and, outside SelmeRel, logs the user in again.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Media;

namespace Selmerel.ServerManager
{
    class ServerCommandBuildRepositoryAndConfigure : ServerCommandBuildRepository
    {
        /// <summary>
        /// The value is kept in ServerDbConfigureHelper and not in this instance, so what a
        /// successful run sets is what Enabled reads later.
        /// </summary>
        protected bool IsDbConfigured
        {
            get => ServerDbConfigureHelper.IsDbConfigured;
            set => ServerDbConfigureHelper.IsDbConfigured = value;
        }

        public ServerCommandBuildRepositoryAndConfigure()
        {
            Descriptor = Localizable.Commands.ServerCommandBuildAndConfigureRepository;

            ImageSource image = IconManager.GetImage(Localizable.Images.BuildCluster16, ImageMode.Normal);
            ToolbarImage = image;
            MenuImage = image;

            IsAsync = true;
        }
        public override bool Enabled => base.Enabled && !IsServerDown() && !IsDbConfigured;

        public override bool PopupEnabled => Enabled;
        protected void StartPostProcessing()
        {
            try
            {
                // re-login user if was logged in before. This will cause repo connection to occur
                var logoutCommand = new ServerCommandUserLogout();
                logoutCommand.BeforeLogout();

                // Stops before AfterLogout when the repository is not configured or the logout
                // returns false; when Server is null the comparison is null == false, which is
                // false, so AfterLogout still runs.
                if (!IsDbConfigured || Server?.LogoutUser() == false)
                    return;

                logoutCommand.AfterLogout();
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        protected override async Task PerformAsync()
        {
            DatabaseInfo dbInfo = null;
            bool confirmed = false;

            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                dbInfo = GetDbInfo();

                if (dbInfo == null)
                    return;

                var result = InfoBoxWPF.ShowYesNo(Localizable.Messages.ThisactionwillresettherepositoryifitalreadyexistsDoyouwishtocontinue.Text);

                if (result != MessageBoxResult.Yes)
                    return;

                confirmed = true;
            });

            if (dbInfo == null || !confirmed)
                return;

            try
            {
                ToastNotification.ShowInfo("Building and configuring repository, please wait...");

                await Task.Run(() =>
                {
                    RunScripts(dbInfo);
                });

                // Without a current asynchronous server, the build has already run, but no
                // settings are saved, the flag stays false and no toast appears.
                if (JaldaLinContext.Client.Servers.CurrentAsync == null)
                    return;

                await RefreshServerSettings(dbInfo);

                // The flag is set only after the settings are saved, so a failure above leaves the
                // command enabled for another try.
                IsDbConfigured = true;

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // SelmeRel shows its own step message and skips the re-login that other
                    // products get.
                    if (JaldaLinContext.ProductType == ProductType.SelmeRel)
                    {
                        ToastNotification.ShowSuccess(Localizable.Messages.ServerConfiguredSuccessfullyMoveFromStep1ToStep2.Text);
                        return;
                    }

                    ToastNotification.ShowSuccess(Localizable.Messages.ServerConfiguredSuccessfullyMoveToStep2.Text);
                    StartPostProcessing();
                });
            }
            catch (Exception exp)
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    InfoBoxWPF.ShowError(exp);
                });
            }
        }

        private static async Task RefreshServerSettings(DatabaseInfo dbInfo)
        {
            var serverProxy = JaldaLinContext.Client.Servers.CurrentAsync;

            await serverProxy.SaveServerDatabaseInfoAsync(dbInfo);

            var serverConnectProperties = await serverProxy.LoadServerConnectPropertiesGeneralAsync();
            // The general connect properties are loaded and then saved back unchanged.
            await serverProxy.SaveServerConnectPropertiesGeneralAsync(serverConnectProperties);

            // The comparison happens before Compressed is overwritten: a client flag of false and
            // a server CompressResponse of true give reconnect = true.
            var reconnect = JaldaLinContext.Client.Servers.Compressed != serverConnectProperties.CompressResponse;
            JaldaLinContext.Client.Servers.Compressed = serverConnectProperties.CompressResponse;
            JaldaLinContext.Client.Servers.CheckConnectivity(reconnect);

            JaldaLinContext.Client.Servers.Current.RefreshClusterSettings();
        }

        private void RunScripts(DatabaseInfo dbInfo)
        {
            var repositoryBuilder = new  MultitenantRepositoryBuilder(dbInfo, new AppConfig(), null);

            // The multi-tenant database is built only outside cloud deployments; the repository
            // itself is built in both cases.
            if(!JaldaLinContext.IsCloudDeployment)
                repositoryBuilder.BuildMultiTenantDb();

            JaldaLinContext.Client.Servers.Current.BuildRepo(dbInfo);

        }


        private static async Task SaveVectorDatabaseConfiguration(DatabaseInfo dbInfo)
        {
            // Save in Vector DB Info table
            try
            {
                await JaldaLinContext.Client.Servers.CurrentAsync.SaveVectorDatabaseInfoAsync(dbInfo);
            }
            catch (Exception e)
            {
                // A failed save is shown as a warning with the error message and is not rethrown.
                InfoBoxWPF.ShowWarning("Vector Database configuration save failed: " + e.Message);
            }
        }


    }
}
