/*
 * Assembles the evaluation package from 35 feature groups passed to AddModule. Beyond the
 * pipeline, file, transformation, scheduling and team groups it shares with the Dataprep edition,
 * it adds ELT, CRM, .NET API, OData, EDI and AI groups and nine single-database groups. It has no
 * Git, Data Services, data science or AI agent builder group.
 */
using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    //The class names are mapped in production environment. Please do not modify the existing name.
    internal class PackageLorlaviaTrial : PriceMatrixPackage
    {

        public PackageLorlaviaTrial()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new BasicFileConnectorsFeatureGroup());
            AddModule(new BasicFileDestinationsFeatureGroup());
            AddModule(new AdvancedFileConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new ReportMiningFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DBReadWriteStrategyFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new ELTFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new CDCFeatureGroup());
            AddModule(new CRMFeatureGroup());
            AddModule(new WebServicesFeatureGroup());
            AddModule(new DotNetApisFeatureGroup());
            AddModule(new CloudConnectorsFeatureGroup());
            AddModule(new ODataFeatureGroup());
            // These seven groups, together with NetezzaFeatureGroup and BigQueryFeatureGroup
            // below, each add one database family's entries.
            AddModule(new SnowflakeFeatureGroup());
            AddModule(new OracleFeatureGroup());
            AddModule(new MySqlMariaDBFeatureGroup());
            AddModule(new VerticaFeatureGroup());
            AddModule(new RedshiftFeatureGroup());
            AddModule(new AzureSQLFeatureGroup());
            AddModule(new SAPFeatureGroup());
            AddModule(new DataPrepFeatureGroup());
            AddModule(new CatalogFeatureGroup());
            AddModule(new NetezzaFeatureGroup());
            AddModule(new BigQueryFeatureGroup());
            // PreviewFeatureGroup puts "GoogleBigQuery" into Modules while BigQueryFeatureGroup
            // above puts it into Features, so this package receives that string through both
            // groups.
            AddModule(new PreviewFeatureGroup());
            AddModule(new EdiFeatureGroup());
            AddModule(new AIFeatureGroup());
        }

        public override string PackageName => "Trial Edition";

        public override string PackageNameDisplay => "Evaluation Edition";

        public override string PackagePrefix => "TRY11";
    }
}
