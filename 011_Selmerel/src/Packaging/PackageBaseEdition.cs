using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    //The class names are mapped in production environment. Please do not modify the existing name.
    internal class PackageBaseEdition : PriceMatrixPackage
    {
        /// <summary>
        /// Only SQL Server is granted by default; other groups are expected to be added to form a
        /// custom edition.
        /// </summary>
        public PackageBaseEdition()
        {
            AddModule(new SqlServerConnectorFeatureGroup());
            // ModuleServerManager is granted to every product type except ClientFull (the designer).
            if (JaldaLinContext.ProductType != ProductType.ClientFull)
            {
                LicensedItems.Modules.Add("ModuleServerManager");
            }
        }

        public override string PackageName => "Data Pipeline Builder - Base Edition";

        public override string PackageNameDisplay => "Custom Edition";

        public override string PackagePrefix => "CBE11";
    }
}
