/*
 * Opens the license registration dialog from the server explorer. The caption depends on the
 * product type. The enabled state combines login, cloud hosting and server availability: a
 * logged-out user never gets the command, off the cloud it follows server status alone, and on the
 * cloud the RevenueStudio product also requires an administrator.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.LicensingUI;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandServerManageLicense : ServerExplorerCommandBase
    {
        public ServerExplorerCommandServerManageLicense()
        {
            // RevenueStudio gets the general manage-license caption; every other product gets the
            // server-specific one.
            if (JaldaLinContext.ProductType == ProductType.RevenueStudio)
            {
                Descriptor = Localizable.Commands.ServerExplorerCommandManageLicense;
            }
            else
            {
                Descriptor = Localizable.Commands.ServerExplorerCommandServerManageLicense;
            }
            var image = IconManager.GetImage(Localizable.Images.LicenseManager);

            MenuImage = image;
            ToolbarImage = image;
        }

        public override bool Enabled
        {
            get
            {
                if (!JaldaLinContext.IsUserLoggedIn)
                    return false;

                if (!JaldaLinContext.IsCurrentlyRunningOnCloud)
                    return !IsServerDown();

                // This check is reached only on the cloud, so a non-admin RevenueStudio user sees
                // the command disabled there even while the server is up.
                if (JaldaLinContext.ProductType == ProductType.RevenueStudio)
                    return JaldaLinContext.IsUserLoggedIn && JaldaLinContext.Client.UserContext.IsAdminUser && !IsServerDown();

                return !IsServerDown();
            }
        }

        public override bool PopupEnabled => Enabled;

        protected override void Perform()
        {
            FormLicenseRegistrationWPF licenseRegistrationForm = new FormLicenseRegistrationWPF();
            // ShowDialog blocks until the registration form closes, and its result is not used.
            licenseRegistrationForm.ShowDialog();
        }
    }
}
