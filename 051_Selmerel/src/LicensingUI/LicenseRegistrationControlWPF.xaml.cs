/*
 * Hosts the licensing screens in one content area and switches between them. Each Show method
 * builds a new screen control, gives it a back-reference to this host, and puts it into PanelMain
 * through SetMainControl, so only one screen is shown at a time and the previous one is dropped.
 * Screens call ShowInfo to return, and call ShowMessageAndRestartClient or RestartServer after a
 * license change. Both of those end by shutting the WPF application down.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.LicensingUI.Registration;
using Selmerel.Licensing;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.LicensingUI
{
    /// <summary>
    /// Interaction logic for LicenseRegistrationControl.xaml
    /// </summary>
    public partial class LicenseRegistrationControlWPF : BaseUserControlWPF
    {
        public LicenseRegistrationControlWPF()
        {
            InitializeComponent();
            // Every Loaded event shows the info screen again, so reattaching the host resets it to
            // the summary view.
            Loaded += LicenseRegistrationControl_Load;
        }

        #region Properties
        /// <summary>
        /// The cast throws InvalidCastException when the client's license manager is of another
        /// type. Each read goes back to JaldaLinContext rather than keeping its own reference.
        /// </summary>
        public LicenseManagerNetCore License => (LicenseManagerNetCore)JaldaLinContext.Client.LicenseManager;
        #endregion

        #region Methods
        private void LicenseRegistrationControl_Load(object sender, System.EventArgs e)
        {
            ShowInfo();
            pictureBox1.Source = WhitelabelContext.Instance.Settings.LicenseBannerImage;
        }

        /// <summary>
        /// Replacing Content takes the previous screen out of the tree, which raises its Unloaded
        /// event and removes its button handlers. Stretch alignment lets the new screen fill the
        /// panel.
        /// </summary>
        public void SetMainControl(UserControl control)
        {
            PanelMain.Content = control;
            PanelMain.HorizontalAlignment = HorizontalAlignment.Stretch;
            PanelMain.VerticalAlignment = VerticalAlignment.Stretch;
        }

        public void CloseControl()
        {
            // GetWindow returns null when the control is not hosted in a window, and in that case
            // nothing is closed.
            var parent = Window.GetWindow(this);
            if (parent != null)
            {
                parent.Close();
            }
        }

        #endregion

        #region Screens

        public void ShowInfo()
        {
            // RefreshLicenseInfo runs before the screen is placed, so it appears with current
            // license data.
            var licenseInfoControl = new LicenseInfoControlWPF();
            licenseInfoControl.LicenseRegistrationControl = this;
            licenseInfoControl.RefreshLicenseInfo();
            SetMainControl(licenseInfoControl);
        }

        public void RestartServer()
        {
            // The order matters: the server restart is requested first, then the user is told to
            // start the client again, and the application shuts down only after ShowMessage
            // returns. Full products get a message that names the product description.
            var server = JaldaLinContext.Client.Servers.Current;
            server.ServerRestart();
            if (JaldaLinContext.ProductType == ProductType.Full)
            {
                InfoBoxWPF.ShowMessage(string.Format(
                    Strings.RestartClientFullPlease, JaldaLinContext.Product.GetDescription()));
            }
            else
            {
                InfoBoxWPF.ShowMessage(Strings.RestartClientPlease);
            }
            System.Windows.Application.Current.Shutdown();
        }

        public void ShowMessageAndRestartClient()
        {
            if (JaldaLinContext.ProductType == ProductType.Full)
            {
                InfoBoxWPF.ShowMessage(string.Format(
                    Strings.RestartClientFullPlease, JaldaLinContext.Product.GetDescription()));
            }
            else
            {
                InfoBoxWPF.ShowMessage(Strings.RestartClientPlease);
            }
            // Unlike RestartServer, this does not restart the server. It deletes the provider
            // cache file through DbProviderManagerLoaderClient and then shuts the application
            // down.
            DbProviderManagerLoaderClient.DeleteCacheFile();
            System.Windows.Application.Current.Shutdown();
        }

        private void SaveAppInit()
        {
            var persister = new AppInitFilePersister();
            string appPath = Common.GetApplicationInitFilePath();
            DMInitFile appInitFile;
            if (FilePath.FileExists(appPath))
            {
                appInitFile = (DMInitFile)persister.Read(appPath, typeof(DMInitFile));
            }
            else
            {
                appInitFile = new DMInitFile();
            }

            appInitFile.Preferences = JaldaLinContext.Client.UserContext.Personalizer;

            persister.Save(appInitFile, appPath);
        }

        /// <summary>
        /// The navigation methods below share one pattern: a new instance, the back-reference, then
        /// SetMainControl. A screen built without the back-reference fails when its back button
        /// calls ShowInfo.
        /// </summary>
        public void ShowLicenseOnline()
        {
            var licenseOnlineControl = new LicenseRegisterOnlineControlWPF();
            licenseOnlineControl.LicenseRegistrationControl = this;
            SetMainControl(licenseOnlineControl);
        }

        public void ShowLicenseOffline()
        {
            var licenseRegisterOffline = new LicenseRegisterOfflineControlWPF();
            licenseRegisterOffline.LicenseRegistrationControl = this;
            SetMainControl(licenseRegisterOffline);
        }

        public void ShowActivateOnline()
        {
            var activateOnline = new LicenseActivateKeyOnlineControlWPF();
            activateOnline.LicenseRegistrationControl = this;
            SetMainControl(activateOnline);
        }

        public void ShowActivateOffline()
        {
            var activateOffline = new LicenseActivateOfflineWPF();
            activateOffline.LicenseRegistrationControl = this;
            SetMainControl(activateOffline);
        }

        public void ShowExtend()
        {
            var extendMaintenance = new LicenseExtendControlWPF();
            extendMaintenance.LicenseRegistrationControl = this;
            SetMainControl(extendMaintenance);
        }

        public void ShowDeactivate()
        {
            var deactivate = new LicenseDeactivateControlWPF();
            deactivate.LicenseRegistrationControl = this;
            SetMainControl(deactivate);
        }

        public void ShowChangeLicense()
        {
            var changeLicense = new LicenseChangeControlWPF();
            changeLicense.LicenseRegistrationControl = this;
            SetMainControl(changeLicense);
        }

        public void ShowModules()
        {
            var modules = new LicenseInfoModulesControlWPF();
            modules.LicenseRegistrationControl = this;
            SetMainControl(modules);
        }

        #endregion
    }
}
