/*
 * Keeps a tenant's license activation tracker in that tenant's record in the multitenant database,
 * found by the subdomain given at construction. Load reads the tracker, creating an empty one when
 * none is stored, and writes the tenant back. Save copies the current tracker onto a fresh lookup
 * of the tenant and updates that record.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Oql;


using static Selmerel.Localization.Localizable;

namespace Selmerel.Licensing
{
   public class DbLicenseActivationTracker : LicenseActivationTracker
    {
       private string subDomain;

       public DbLicenseActivationTracker(string tenantName)
       {
           subDomain = tenantName;
       }

       public override void Save()
        {
            DatabaseInfo dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var persister = new TenantPersister(dbInfo);
            var tenant = persister.GetBySubdomain(subDomain);

            tenant.LicenseActivationTracking = LicenseTracker;

            using (var con = dbInfo.CreateAndOpenConnection())
            {
                persister.Update(tenant, con, null);
            }
        }

        public override void Load()
        {
            DatabaseInfo dbInfo = JaldaLinContext.MultitenantConfig.TenantDbInfo;
            var persister = new TenantPersister(dbInfo);

            TenantInfo tenant = persister.GetBySubdomain(subDomain);
            // A missing tenant stops loading with the localized not-found message.
            if (tenant == null) throw new LicenseException(Messages.TenantNotFound.Text);

            // Assigning the new tracker to both the tenant and this object makes it the value
            // written by the update below.
            LicenseTracker = tenant.LicenseActivationTracking ?? (tenant.LicenseActivationTracking = new LicenseTracker());

            using (var con = dbInfo.CreateAndOpenConnection())
            {
                persister.Update(tenant, con, null);
            }
        }
    }
}
