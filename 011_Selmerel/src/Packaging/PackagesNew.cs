/*
 * Defines four more price-matrix packages, each built from the feature groups its constructor
 * adds. They differ mainly in which optional groups they include, such as EDI, report mining, ELT,
 * scheduler and CDC. Three of them reuse names or prefixes that the older package classes also
 * use: Enterprise with ENT8, Express with EXP8, and the name ReportMiner.
 */
using Selmerel.Licensing;

namespace Selmerel.Packaging
{
    /// <summary>
    /// Enterprise EDI edition
    /// </summary>
    internal class PackageLorlaviaEnterprise : PriceMatrixPackage
    {
        /// <summary>
        /// Fourteen groups: the full data integrator set plus EdiFeatureGroup and
        /// ReportMiningFeatureGroup. It is the only class in this file that carries both of those.
        /// </summary>
        public PackageLorlaviaEnterprise()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new FileSourceConnectorsFeatureGroup());
            AddModule(new DestinationConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new EdiFeatureGroup());
            AddModule(new ReportMiningFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new CDCFeatureGroup());
        }

        public override string PackageName => "Enterprise";
        public override string PackagePrefix => "ENT8";
    }

    /// <summary>
    /// Student edition
    /// </summary>
    internal class PackageLorlaviaStudentEdition : PriceMatrixPackage
    {
        /// <summary>
        /// Same groups as the data integrator edition, plus ELTFeatureGroup inserted before the
        /// scheduler. It is the only class in this file with an ELT group.
        /// </summary>
        public PackageLorlaviaStudentEdition()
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
            AddModule(new ELTFeatureGroup());
            AddModule(new SchedulerFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new CDCFeatureGroup());
        }

        public override string PackageName => "Lorlavia - Student Edition";
        public override string PackageNameDisplay => "Student Edition";
        public override string PackagePrefix => "CSE8";
    }

    /// <summary>
    /// Ten groups: the data integrator set without the scheduler and CDC groups.
    /// </summary>
    internal class PackageLorlaviaExpress : PriceMatrixPackage
    {
        public PackageLorlaviaExpress()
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
            AddModule(new TeamFunctionalityFeatureGroup());
        }

        public override string PackageName => "Express";
        public override string PackagePrefix => "EXP8";
    }

    /// <summary>
    /// Express's ten groups plus ReportMiningFeatureGroup, eleven in all, again with no scheduler
    /// or CDC group. It shares the name ReportMiner with PackageReportMiner but has its own RMS8
    /// prefix and display name.
    /// </summary>
    internal class PackageReportMinerExpress : PriceMatrixPackage
    {
        public PackageReportMinerExpress()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new FileSourceConnectorsFeatureGroup());
            AddModule(new DestinationConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new ReportMiningFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new WorkflowOrchestrationFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
        }

        public override string PackageName => "ReportMiner";
        public override string PackageNameDisplay => "Personal Use";
        public override string PackagePrefix => "RMS8";
    }
}
