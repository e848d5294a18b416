/*
 * Implements IPackage and ILicensedItem with nothing licensed: each get-only property returns null
 * or false, and every IsItemLicensed overload and IsAddonLicensed return false for any argument.
 * NullMultiTenantLicenseManager uses it as its initial CurrentPackage.
 */
using System;
using Selmerel.Packaging;

namespace Selmerel.Core
{
    public class NullPackage : IPackage, ILicensedItem
    {
        public string LicenseCode { get; }
        public string PackageName { get; }
        public string PackageNameDisplay { get; }
        public string PackagePrefix { get; }
        public LicensedItems LicensedItems { get; }
        public bool IsQaOrExperimental { get; }

        public bool IsItemLicensed(object obj)
        {
           return false;
        }

        public bool IsItemLicensed(string licenseCode)
        {
            return false;
        }

        public bool IsItemLicensed(Type type)
        {
            return false;
        }

        public bool IsAddonLicensed(string addonName)
        {
            return false;
        }
    }
}
