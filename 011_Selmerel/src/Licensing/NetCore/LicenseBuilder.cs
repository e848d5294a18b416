/*
 * Builds a new License for a given remote organization id and fills in trial values chosen for the
 * running product. CreateTrialLicense picks one profile from the context: Express products by
 * product, then data services, then everything else. Each profile sets the trial end relative to
 * now, and some also set the client limit and tier. Callers read the result through the License
 * property.
 */
using Selmerel.Core;
using Selmerel.Packaging;

using System;

namespace Selmerel.Licensing.NetCore
{
    public class LicenseBuilder
    {
        private License _license;

        public License License
        {
            get { return _license; }
            set { _license = value; }
        }

        public LicenseBuilder(Guid? organizationId)
        {
            _license = new License();
            _license.RemoteOrganizationId = organizationId;
        }

        public void CreateTrialLicense()
        {
            if (JaldaLinContext.ProductType == ProductType.Express)
            {
                // For example, RMExpress and DpExpress get 14 days, and any other Express product
                // gets the six-month, single-client, tier 6 profile.
                switch (JaldaLinContext.Product)
                {
                    case Product.RMExpress:
                        CreateTrialRmExpress();
                        break;

                    case Product.DpExpress:
                        CreateTrialDpExpress();
                        break;

                    default:
                        CreateTrialStudentEdition();
                        break;
                }
            }
            else if (JaldaLinContext.ProductServiceType == ProductServiceType.DataServices)
            {
                CreateTrialDataServices();
            }
            else
            {
                CreateTrialDataIntegrator();
            }
        }

        private void CreateTrialRmExpress()
        {
            _license.TrialPeriod = DateTime.Now.AddDays(14);
        }

        private void CreateTrialDpExpress()
        {
            _license.TrialPeriod = DateTime.Now.AddDays(14);
        }

        private void CreateTrialStudentEdition()
        {
            _license.TrialPeriod = DateTime.Now.AddMonths(6);
            _license.ClientLimit = 1;
            _license.Tier = 6;
        }

        private void CreateTrialDataServices()
        {
            _license.TrialPeriod = DateTime.Now.AddDays(30);
            _license.ClientLimit = 10;
            _license.Tier = 5;
        }

        private void CreateTrialDataIntegrator()
        {
            _license.TrialPeriod = DateTime.Now.AddDays(30);
            _license.ClientLimit = 1;
            _license.Tier = 5;
            // Unlike the other trial profiles, this one also sets ExpirationDate to match the
            // 30-day trial end.
            _license.ExpirationDate = DateTime.Now.AddDays(30);
        }

        /// <summary>
        /// This is called separately from CreateTrialLicense. It overwrites the limit, tier and
        /// trial period on whatever license the builder holds and leaves ExpirationDate unchanged.
        /// </summary>
        public void CreateDataPrepStandard()
        {
            _license.ClientLimit = 1;
            _license.Tier = 4;
            _license.TrialPeriod = DateTime.Now.AddDays(15);
        }

        private int GetPackageIndex(IPackage package)
        {
            var licenseManager = new LicenseManagerNetCore();
            var packages = licenseManager.GetPackageList();

            var index = packages.IndexOf(p => p.PackageName == package.PackageName);

            if (index == -1)
                throw new InvalidOperationException($"Package index not found for {package.PackageName} package.");

            return index;
        }
    }
}
