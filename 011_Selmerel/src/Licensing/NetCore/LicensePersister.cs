/*
 * Base for license stores that provides first-run trial creation. CreateTrialLicenseAndSave builds
 * a trial for the given organization id, saves it, then asks the cloud client to create the
 * organization. The cloud client records the outcome on the license and calls Save again.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Licensing;
using Selmerel.Licensing.Client;

using System;

namespace Selmerel.Licensing.NetCore
{
    public abstract class LicensePersister : ILicensePersister
    {
        public abstract void Load();
        public abstract void Save();
        public virtual License License { get; set; }

        protected void CreateTrialLicenseAndSave(Guid? orgId)
        {
            var builder = new LicenseBuilder(orgId);
            builder.CreateTrialLicense();
            License = builder.License;
            Save();
            CreateOrganizationOnCloud();
        }

        private void CreateOrganizationOnCloud()
        {
            // we should not proceed if the organization is already created remotely.
            if (License.IsRemoteOrganizationCreated) return;

            var client = new LicenseCloudOrganizationClient();
            client.CreateOrganization(License, this);
        }
    }
}
