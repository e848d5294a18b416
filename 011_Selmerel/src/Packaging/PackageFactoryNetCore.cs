/*
 * Builds a package that is always the Data Integrator edition, whatever the licence's package
 * name. It adds the ChangeLicense command, then adds each PackageAddons group whose ModuleName the
 * package reports as licensed.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Packaging
{
    internal class PackageFactoryNetCore
    {
        private readonly ILicenseManager _LicenseManager;

        public PackageFactoryNetCore()
        {
        }

        public PackageFactoryNetCore(ILicenseManager licenseManager)
        {
            _LicenseManager = licenseManager ?? throw new ArgumentNullException(nameof(licenseManager));
        }

        internal IPackage GetPackage()
        {
            var package = new PackageLorlaviaDataIntegratorEdition();
            
            package.LicensedItems.Commands.Add("ChangeLicense");

            AddAddons(package);

            return package;
        }
        
        private void AddAddons(PackageBase packageBase)
        {
            foreach (var module in new PackageAddons().Addons.Where(module => packageBase.IsItemLicensed(module.ModuleName)))
            {
                packageBase.AddModule(module);
            }
        }
    }
}
