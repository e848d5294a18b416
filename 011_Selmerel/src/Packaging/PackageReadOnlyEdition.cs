/*
 * Price-matrix package that adds only basic database connectors, the scheduler and team
 * functionality, with no dataflow or transformation groups.
 */
namespace Selmerel.Packaging
{
    internal class PackageReadOnlyEdition : PriceMatrixPackage
    {
        public PackageReadOnlyEdition()
        {
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
        }

        public override string PackageName => "Server Management Edition";
    }
}
