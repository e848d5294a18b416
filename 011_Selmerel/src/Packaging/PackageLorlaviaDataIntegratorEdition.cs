/*
 * Price-matrix package whose constructor adds twelve feature groups, covering dataflow,
 * connectors, transformations, quality, workflow, scheduling, team functionality and CDC. Compared
 * with the data warehousing edition it adds CDCFeatureGroup and leaves out the database, data
 * model and BI connector groups. Its name, display name and CDI8 prefix are fixed overrides.
 */
using Selmerel.Licensing;

namespace Selmerel.Packaging
{
    internal class PackageLorlaviaDataIntegratorEdition : PriceMatrixPackage
    {
        public PackageLorlaviaDataIntegratorEdition()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new FileSourceConnectorsFeatureGroup());
            AddModule(new DestinationConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new CDCFeatureGroup());
        }

        public override string PackageName => "Lorlavia - Data Integrator";
        public override string PackageNameDisplay => "Enterprise Edition";

        public override string PackagePrefix => "CDI8";
    }
}
