using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;


using static Selmerel.Localization.Localizable;

namespace Selmerel.Licensing.NetCore
{
    public class LicensePersisterDatabase : LicensePersister
    {
        private DatabaseInfo _dbInfo;
        private readonly string _subDomain;

        public LicensePersisterDatabase(string subDomain, DatabaseInfo dbInfo)
        {
            _subDomain = subDomain;
            _dbInfo = dbInfo;
        }


        /// <summary>
        /// Loads the tenant's licence, creating, saving and registering a trial when the tenant has
        /// none.
        /// </summary>
        public override void Load()
        {
            var tenantInfo = new TenantPersister(_dbInfo).GetBySubdomain(_subDomain);

            if (tenantInfo == null)
                throw new LicenseException(string.Format(Messages.TenantNotFound.Text, _subDomain));

            //This is to make sure that if a license is not defined and database mode is selected for the faster initalization of a new server
            //the license is created and saved in the database.
            if (tenantInfo.License == null)
            {
                // The trial uses the tenant's existing organisation id so the cloud record matches
                // the tenant.
                CreateTrialLicenseAndSave(tenantInfo.OrganizationId);
                return;
            }

            License = tenantInfo.License;
        }

        /// <summary>
        /// Loads the tenant again by subdomain before updating, and fails if it has been removed.
        /// </summary>
        public override void Save()
        {
            var persister = new TenantPersister(_dbInfo);

            var tenantInfo = persister.GetBySubdomain(_subDomain);

            if (tenantInfo == null)
                throw new LicenseException(string.Format(Messages.TenantNotFound.Text, _subDomain));

            tenantInfo.License = License;

            using (var con = _dbInfo.CreateAndOpenConnection())
            {
                persister.Update(tenantInfo, con, null);
            }
        }
    }
}
