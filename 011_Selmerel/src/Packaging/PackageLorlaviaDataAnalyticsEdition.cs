using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    //The class names are mapped in production environment. Please do not modify the existing name.
    internal class PackageLorlaviaDataAnalyticsEdition : PackageLorlaviaDataIntegratorEdition
    {
        /// <summary>
        /// Inherits every group added by the Data Integrator edition's constructor, which runs
        /// first; only Data Science is added on top.
        /// </summary>
        public PackageLorlaviaDataAnalyticsEdition()
        {
            AddModule(new DataScienceFeatureGroup());
        }

        public override string PackageName => "Data Pipeline Builder - Data Analytics Edition";

        public override string PackageNameDisplay => "Data Analytics";

        public override string PackagePrefix => "CDA11";
    }
}
