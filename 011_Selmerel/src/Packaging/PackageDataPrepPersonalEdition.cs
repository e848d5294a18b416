/*
 * Assembles the personal-use package from eleven feature groups, each passed to AddModule as a new
 * instance. Compared with the Dataprep edition it drops the basic source, advanced file, advanced
 * transformation, read/write strategy, workflow, scheduler, CDC, preview, web services, Git and
 * catalog groups, and it adds InProcServerFeatureGroup.
 */
using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    //The class names are mapped in production environment. Please do not modify the existing name.
    internal class PackageDataPrepPersonalEdition : PriceMatrixPackage
    {
        public PackageDataPrepPersonalEdition()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicFileConnectorsFeatureGroup());
            AddModule(new BasicFileDestinationsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new DataPrepFeatureGroup());
            AddModule(new CloudConnectorsFeatureGroup());
            AddModule(new ReportMiningFeatureGroup());
            AddModule(new InProcServerFeatureGroup());
        }

        public override string PackageName => "Dataprep Personal Use";

        public override string PackageNameDisplay => "Personal Use";

        public override string PackagePrefix => "DPP11";
    }
}
