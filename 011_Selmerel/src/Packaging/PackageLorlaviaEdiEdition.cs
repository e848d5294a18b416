/*
 * Price-matrix package whose constructor adds thirteen feature groups. Besides the common
 * dataflow, connector, transformation, quality, workflow, scheduler and team groups, it carries
 * EdiFeatureGroup and DatabaseConnectorsFeatureGroup, and it has no CDC group. Its connector
 * groups are added before the dataflow group, unlike in the sibling editions.
 */
using Selmerel.Licensing;

namespace Selmerel.Packaging
{
    internal class PackageLorlaviaEdiEdition : PriceMatrixPackage
    {
        public PackageLorlaviaEdiEdition()
        {
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new DestinationConnectorsFeatureGroup());
            AddModule(new FileSourceConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new DatabaseConnectorsFeatureGroup());
            AddModule(new DataflowFeatureGroup());
            AddModule(new EdiFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
        }

        public override string PackageName => "Lorlavia - EDIConnect Edition";
        public override string PackageNameDisplay => "EDI Enterprise Edition";
        public override string PackagePrefix => "CED8";
    }
}
