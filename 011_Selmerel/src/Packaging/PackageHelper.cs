using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Packaging
{
    /// <summary>
    /// Decides whether a license key's prefix may be used with a given product type.
    /// </summary>
    public static class PackageHelper
    {
        /// <summary>
        /// The product argument is not read. Only productType and the key prefix decide the result.
        /// A null key throws.
        /// </summary>
        public static bool IsLicenseAllowed(string key, Product product, ProductType productType)
        {
            // remove dashes and use the prefix to find the correct license.
            string key2 = key.Replace("-", string.Empty);
            // The prefix is whatever remains after dropping the last 28 characters once the dashes
            // are removed. For example, a 32-character key without dashes gives a 4-character
            // prefix. A key shorter than 28 characters makes Substring throw.
            string key3 = key2.Substring(0, key2.Length - 28);

            // QA HACK
            if (key3 == "QA")
                return true;
            // disallow to use express modulea / packages in full product (Express Prefix: RMP8, CSE8)
            if (productType == ProductType.Full)
            {
                // A full product accepts every prefix except the express ones.
                if (ExpressPrefix().Contains(key3))
                    return false;
                else
                    return true;
            }

            // disallow to use full product moduels / packages in express
            if (productType == ProductType.Express)
            {
                // An express product accepts only the express prefixes.
                if (ExpressPrefix().Contains(key3))
                    return true;
                else
                    return false;
            }

            // allow for all other products
            return true;
            
        }

        /// <summary>
        /// The same check for a key entered under a licence manager; the manager is not needed to
        /// find the prefix.
        /// </summary>
        public static bool IsLicenseAllowed(ILicenseManager licenseManager, string key, Product product, ProductType productType)
        {
            return IsLicenseAllowed(key, product, productType);
        }

        /// <summary>
        /// The package of the manager's list whose prefix is what stands before the last 28
        /// characters of the key (given without dashes); null when the key is shorter or no
        /// package has that prefix.
        /// </summary>
        public static IPackage GetPackageFromKey(ILicenseManager licenseManager, string key)
        {
            if (key.Length < Selmerel.Licensing.LicenseKeyNetCore.KEY_LENGTH)
                return null;

            string prefix = key.Substring(0, key.Length - Selmerel.Licensing.LicenseKeyNetCore.KEY_LENGTH);
            return licenseManager.GetPackageList().FirstOrDefault(p => p.PackagePrefix == prefix);
        }

        /// <summary>
        /// True when the licence lets the client run its own embedded server; no licence manager
        /// means not embedded.
        /// </summary>
        public static bool IsEmbeddedServer(this ILicenseManager licenseManager)
        {
            return licenseManager?.AllowEmbeddedServer == true;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can change it without affecting other
        /// callers.
        /// </summary>
        public static List<string> ExpressPrefix()
        {
            return new List<string> { "RMP8", "CSE8"};
        }
    }
}
