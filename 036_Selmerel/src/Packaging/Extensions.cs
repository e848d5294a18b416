/*
 * License checks: package-name tests, a license-manager check that allows everything when no
 * package is loaded, and LicensedItems, which merges lists of licensed codes and tests whether
 * every requested code is present.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.Packaging
{
    public static class Extensions
    {
        /// <summary>
        /// Exact, case-sensitive name comparisons.
        /// </summary>
        public static bool IsExperimental(this IPackage package)
        {
            return package.PackageName == "Experimental";
        }

        public static bool IsQA(this IPackage package)
        {
            return package.PackageName == "QualityAssurance";
        }

        public static bool IsReportMinerPersonal(this IPackage package)
        {
            return package.PackageName == "ReportMiner Personal Use";
        }

        public static bool IsItemLicensed(this ILicenseManager licenseManager, string item)
        {
            // No current package means no restriction, so every item counts as licensed.
            if (licenseManager.CurrentPackage == null)
            {
                return true;
            }

            return licenseManager.CurrentPackage.IsItemLicensed(item);
        }
    }

    public class LicensedItems
    {
        public System.Collections.Generic.List<string> Commands = [];
        public System.Collections.Generic.List<string> Connectors = [];
        public System.Collections.Generic.List<string> Features = [];
        public System.Collections.Generic.List<string> Modules = [];
        public System.Collections.Generic.List<string> Restrictions = [];

        /// <summary>
        /// Union keeps first-seen order and drops duplicates, so ["A","B"] merged with ["B","C"]
        /// gives ["A","B","C"]; each list is replaced by a new instance.
        /// </summary>
        public void MergeModule(LicensedItems other)
        {
            Commands = Commands.Union(other.Commands).ToList();
            Connectors = Connectors.Union(other.Connectors).ToList();
            Features = Features.Union(other.Features).ToList();
            Modules = Modules.Union(other.Modules).ToList();
            Restrictions = Restrictions.Union(other.Restrictions).ToList();
        }

        public bool AreModulesLicensed(System.Collections.Generic.IEnumerable<string> moduleCodes)
        {
            // All returns true for an empty request, and module codes compare case-sensitively.
            return moduleCodes.All(moduleCode => Modules.Contains(moduleCode));
        }

        public bool AreConnectorsLicensed(System.Collections.Generic.IEnumerable<ILicensedConnector> connectors)
        {
            // Matches each connector's LicenseCode case-sensitively, unlike the string overload
            // below.
            return connectors.All(connector => Connectors.Contains(connector.LicenseCode));
        }

        public bool AreConnectorsLicensed(System.Collections.Generic.IEnumerable<string> connectors)
        {
            // Uses JaldaLinContext.Comparers.CaseInsensitiveComparer, while module, command and
            // ILicensedConnector checks use default string equality.
            return connectors.All(connector => Connectors.Contains(connector, JaldaLinContext.Comparers.CaseInsensitiveComparer));
        }

        public bool AreFeaturesLicensed(System.Collections.Generic.IEnumerable<string> featureLicenseCodes)
        {
            return featureLicenseCodes.All(featureLicenseCode => Features.Contains(featureLicenseCode, JaldaLinContext.Comparers.CaseInsensitiveComparer));
        }

        public bool AreCommandsLicensed(System.Collections.Generic.IEnumerable<string> commandLicenseCodes)
        {
            // Case-sensitive like the module check; an empty sequence counts as licensed.
            return commandLicenseCodes.All(commandLicenseCode => Commands.Contains(commandLicenseCode));
        }
    }
}
