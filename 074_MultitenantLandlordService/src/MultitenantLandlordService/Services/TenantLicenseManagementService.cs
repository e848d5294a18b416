/*
 * Activates a tenant's license: the tenant is found by subdomain, its stored license is loaded by
 * tenant name, and an activation code is derived from the submitted key and the license's machine
 * name before the activator applies it.
 */
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Licensing;
using Selmerel.Licensing;
using Selmerel.Licensing.NetCore;
using Selmerel.Localization;
using Selmerel.Oql;

namespace MultitenantLandlordService.Services
{
    public class TenantLicenseManagementService
    {
        public void ActivateLicense(TenantActivationModel tenantActivationModel)
        {
            var dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            // Throws with the localized TenantNotFound message when no tenant has the subdomain,
            // before any license is loaded.
            string tenantName = GetTenantInfo(tenantActivationModel).Name;
            ILicensePersister persister = new LicensePersisterDatabase(tenantName, dbInfo);
            persister.Load();

            var manager = new LicenseActivator(persister, () => { });
            // Must run before GenerateActivationCode, because the key hash is computed from this
            // machine name; a stored name is kept and only a missing one defaults to the current
            // host.
            persister.License.MachineName ??= Environment.MachineName;
            
            string activationCode = GenerateActivationCode(tenantActivationModel, persister);
            
            var licenseManager = new LicenseManagerNetCore();
            // The key is set on the loaded license, stamped with the current local time, before
            // the code is activated.
            persister.License.SetKey(licenseManager, tenantActivationModel.Key, DateTime.Now);
            
            manager.ActivateActivationCode(activationCode);
        }

        private static string GenerateActivationCode(TenantActivationModel tenantActivationModel, ILicensePersister persister)
        {
            var licenseKeyActivation = new LicenseKeyActivation();
            string keyHash = licenseKeyActivation.GenerateHashCode(tenantActivationModel.Key, persister.License.MachineName);
            string activationCode = licenseKeyActivation.GenerateActivationCode(tenantActivationModel.Key, keyHash);
            return activationCode;
        }

        private static TenantInfo GetTenantInfo(TenantActivationModel tenantActivationModel)
        {
            var tenantPersister = new TenantPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);
            var tenant = tenantPersister.GetBySubdomain(tenantActivationModel.Subdomain);
            if (tenant == null)
                throw new Exception(Localizable.Messages.TenantNotFound.Text);
            return tenant;
        }
    }
}
