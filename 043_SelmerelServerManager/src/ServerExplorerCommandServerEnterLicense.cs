/*
 * Picks the license command's label once, in the constructor, from the product type, the
 * deployment type and the current license package, and takes all other behaviour from the license
 * management base.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandServerEnterLicense : ServerExplorerCommandServerManageLicense
    {
        public ServerExplorerCommandServerEnterLicense()
        {
            Descriptor = DetermineDescriptor();
        }

        /// <summary>
        /// Checks run in priority order, and the first match wins. The DataIntegrationCloud product
        /// comes first, then any cloud deployment, then a package without the "ModuleAiFlow" item,
        /// and otherwise the default label. Example: an on-premises client whose package lacks that
        /// item gets the step-4 label.
        /// </summary>
        private LocalizableCommand DetermineDescriptor()
        {
            if (JaldaLinContext.ProductType == ProductType.DataIntegrationCloud)
            {
                return Localizable.Commands.ServerExplorerCommandServerEnterLicense2;
            }

            if (JaldaLinContext.IsCloudDeployment)
            {
                return Localizable.Commands.ServerExplorerCommandServerEnterLicenseAsStep3;
            }

            if (!JaldaLinContext.Client.LicenseManager.CurrentPackage.IsItemLicensed("ModuleAiFlow"))
            {
                return Localizable.Commands.ServerExplorerCommandServerEnterLicenseAsStep4;
            }

            return Localizable.Commands.ServerExplorerCommandServerEnterLicense;
        }
    }
}
