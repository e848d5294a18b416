/*
 * Assembles this package from 19 feature groups passed to AddModule. The first sixteen match the
 * Dataprep edition in the same order. After them it adds AIFeatureGroup, and it has no report
 * mining, Git or catalog group. Only PackageName and PackagePrefix are overridden, so
 * PackageNameDisplay is inherited.
 */
using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    internal class PackageDocspire : PriceMatrixPackage
    {
        public PackageDocspire()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new BasicFileConnectorsFeatureGroup());
            AddModule(new BasicFileDestinationsFeatureGroup());
            AddModule(new AdvancedFileConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DBReadWriteStrategyFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new CDCFeatureGroup());
            AddModule(new DataPrepFeatureGroup());
            AddModule(new PreviewFeatureGroup());
            AddModule(new AIFeatureGroup());
            AddModule(new WebServicesFeatureGroup());
            AddModule(new CloudConnectorsFeatureGroup());
        }

        public override string PackageName => "Docspire";

        public override string PackagePrefix => "DOC01";
    }
}
