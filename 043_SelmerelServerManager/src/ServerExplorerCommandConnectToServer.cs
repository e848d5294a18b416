/*
 * Switches the client to another server, or on cloud deployments to another tenant, and then
 * offers to restart or close the client. PerformAsync asks for confirmation only when a server is
 * already connected. It then shows either the on-premises connect dialog or the tenant picker, and
 * proceeds only if that dialog returns true. After a successful switch it resets the server list,
 * refreshes the explorer, records the previously connected server in user options and reloads the
 * client license from a running server. Before restarting on Windows, or closing elsewhere, it
 * writes preferences and the tenant name to the application init file.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.ServerManager.Controls;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using static Selmerel.Core.FilePath;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandConnectToServer : ServerExplorerCommandBase
    {
        public ServerExplorerCommandConnectToServer()
        {
            // Menu and toolbar share one image, loaded in its normal-hot mode.
            Descriptor = Localizable.Commands.ServerExplorerCommandConnectToServer;
            var menuImage = IconManager.GetImage(Localizable.Images.ConnectToServer, ImageMode.NormalHot);
            MenuImage = menuImage;
            ToolbarImage = menuImage;
            IsAsync = true;
        }

        /// <summary>
        /// The context-menu entry is offered only in the DataStudio product.
        /// </summary>
        public override bool PopupEnabled => JaldaLinContext.ProductType == ProductType.DataStudio;

        protected override async Task PerformAsync()
        {
            // Starts false and is set in both branches below, so it reflects either the user's
            // answer or the absence of a live connection.
            var replaceAppContext = false;
            var currentServer = string.Empty;

            // A null server list or null current server counts as not connected, so the
            // confirmation is skipped and the switch goes ahead.
            if (JaldaLinContext.Client.Servers?.Current?.IsConnected ?? false)
            {
                replaceAppContext = InfoBoxWPF.ShowYesNo(Localizable.Messages.ConfirmConnectToNewServer.Text) == MessageBoxResult.Yes;
                // Captured before the switch, upper-cased, and left empty when nothing was
                // connected.
                currentServer = JaldaLinContext.Client.Servers?.Current?.ServerUri?.ToUpper();
            }
            else
            {
                replaceAppContext = true;
            }

            // Short-circuit evaluation means neither dialog opens when the user declined. Cloud
            // deployments pick a tenant and on-premises ones pick a server, and a cancelled or
            // failed dialog ends the command with no changes.
            if (replaceAppContext && (JaldaLinContext.IsCloudDeployment ? await ConnectToAnotherTenant() : ConnectToOnPremServer()))
            {
                // Resetting before the refresh makes the explorer rebuild from the new connection
                // instead of cached entries.
                JaldaLinContext.Client.Servers?.Reset();

                ServerExplorer?.RefreshView();

                // Empty when no server was connected at the start, so user options are then left
                // untouched.
                if (!string.IsNullOrEmpty(currentServer))
                {
                    UserOptions.Instance.ServerConnection = new ServerConnection(currentServer);

                    UserOptions.NeedsSaving = true;
                }

                // The license is fetched only when the new current server reports Running;
                // otherwise the client license is not re-initialised here.
                if (JaldaLinContext.Client.Servers?.Current?.ServerInfo?.Status == ServerMonitoringStatus.Running)
                {
                    var serverLicenseInfo = await JaldaLinContext.Client.Servers.CurrentAsync.GetServerLicenseInfoAsync();

                    JaldaLinContext.Client.LicenseManager.InitializeClientLicense(serverLicenseInfo.License, null);
                }

                var isWindows = JaldaLinContext.IsWindows;

                // Windows gets a restart prompt and other platforms a shutdown prompt. Answering
                // No keeps the client running on the new connection without saving the init file.
                if (InfoBoxWPF.ShowYesNo(isWindows ? Localizable.Strings.LicenseClientChangePrompt : Localizable.Strings.LicenseClientShutdownPrompt)
                    == MessageBoxResult.Yes)
                {
                    // Runs before the restart or close so the new instance reads the current
                    // preferences and tenant.
                    SaveAppInit();

                    if (isWindows)
                        RestartApplication();
                    else
                        ShutdownClient();
                }
            }
        }

        /// <summary>
        /// Starts a fresh copy of the running executable and then ends this process with exit code
        /// 0. The new process is launched first because nothing after Environment.Exit would run.
        /// </summary>
        private static void RestartApplication()
        {
            var applicationPath = Process.GetCurrentProcess().MainModule.FileName;

            Process.Start(new ProcessStartInfo(applicationPath));
            Environment.Exit(0);
        }

        private static void ShutdownClient()
        {
            // Closes the IDE's main form instead of exiting the process directly.
            IdeManager.Instance.Form.Close();
        }

        private bool ConnectToOnPremServer()
        {
            var serverInputForm = new FormServerConnectWPF
            {
                ReplaceCurrentServer = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            // ShowDialog returns a nullable bool, and a null result is treated as a cancel.
            return serverInputForm.ShowDialog() ?? false;
        }

        /// <summary>
        /// Returns true only when the tenant dialog is accepted. A user who is not logged in, an
        /// organisation whose only tenant is the current one, and any exception each produce an
        /// error box and false.
        /// </summary>
        private async Task<bool> ConnectToAnotherTenant()
        {
            try
            {
                if (!JaldaLinContext.IsUserLoggedIn)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.PleaseLoginToPerformThisAction.Text);

                    return false;
                }

                var tenants = await TenantHelper.LoadTenants();

                // Example: a single tenant whose name equals the client's TenantName leaves
                // nothing to switch to. One differently named tenant still opens the picker.
                if (tenants.Length == 1 && tenants[0].Name == JaldaLinContext.Client.TenantName)
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.YourOrganizationHasSingleTenant.Text);

                    return false;
                }

                var formTenantInput = new FormTenantInputWPF(tenants)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                };

                return formTenantInput.ShowDialog() ?? false;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);

                return false;
            }
        }

        /// <summary>
        /// Loads the existing init file so its other settings survive, or starts a new one when
        /// none exists. It then overwrites only Preferences and the tenant name before writing the
        /// file back to the same path.
        /// </summary>
        private void SaveAppInit()
        {
            var persister = new AppInitFilePersister();
            var appInitFilePath = Common.GetApplicationInitFilePath();
            DMInitFile initFile;

            if (FileExists(appInitFilePath))
            {
                initFile = (DMInitFile)persister.Read(appInitFilePath, typeof(DMInitFile));
            }
            else
            {
                initFile = new DMInitFile();
            }

            initFile.Preferences = JaldaLinContext.Client.UserContext.Personalizer;
            initFile.Options.TenantName = JaldaLinContext.Client.TenantName;

            persister.Save(initFile, appInitFilePath);
        }
    }
}
