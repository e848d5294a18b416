/*
 * Price-matrix package whose constructor adds fourteen feature groups. Besides the groups it
 * shares with the data integrator edition, it adds DatabaseConnectorsFeatureGroup,
 * DataModelFeatureGroup and BIConnectorsFeatureGroup. Unlike that edition it has no CDC group. Its
 * name, display name and CDW8 prefix are fixed overrides, each with a different value.
 */
using Selmerel.Licensing;

namespace Selmerel.Packaging
{
    internal class PackageLorlaviaDataWarehousingEdition : PriceMatrixPackage
    {
        public PackageLorlaviaDataWarehousingEdition()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new FileSourceConnectorsFeatureGroup());
            AddModule(new DestinationConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new DatabaseConnectorsFeatureGroup());
            AddModule(new DataModelFeatureGroup());
            AddModule(new BIConnectorsFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
        }

        public override string PackageName => "Lorlavia - Data Warehousing Edition"; 
        public override string PackageNameDisplay => "Data Warehouse Enterprise Edition";
        public override string PackagePrefix => "CDW8";
    }
}
