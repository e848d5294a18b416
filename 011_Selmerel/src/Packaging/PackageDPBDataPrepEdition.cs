/*
 * Assembles the Dataprep edition: the constructor hands a new instance of each of 21 feature
 * groups to AddModule, and the three overridden properties give its full name, short label and
 * prefix. Its first sixteen groups match the Docspire package in the same order. After those it
 * shares the cloud connector and web services groups with Docspire, adds report mining, Git and
 * catalog groups, and has no AI group.
 */
using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    //The class names are mapped in production environment. Please do not modify the existing name.
    internal class PackageDPBDataPrepEdition : PriceMatrixPackage
    {
        public PackageDPBDataPrepEdition()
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
            AddModule(new ReportMiningFeatureGroup());
            AddModule(new CloudConnectorsFeatureGroup());
            AddModule(new WebServicesFeatureGroup());
            AddModule(new GitFunctionalityFeatureGroup());
            AddModule(new CatalogFeatureGroup());
        }

        public override string PackageName => "Data Pipeline Builder - Dataprep Edition";

        public override string PackageNameDisplay => "Dataprep Edition";

        /// <summary>
        /// The prefix differs from every other prefix among the packages shown.
        /// </summary>
        public override string PackagePrefix => "CDP11";
    }
}
