/*
 * Declares a package with its own name, a separate display name and a prefix, and a constructor
 * that adds twelve feature groups. Unlike the beta package it includes OCRFeatureGroup, and it
 * leaves out the EDI, CDC, CRM, ELT and data-model groups, among others.
 */
namespace Selmerel.Packaging.PriceMatrixPackages
{
    internal class PackageLorlaviaReportMinerEdition : PriceMatrixPackage
    {
        #region Properties

        public override string PackageName
        {
            get { return "Lorlavia - ReportMiner Edition"; }
        }

        /// <summary>
        /// Overriding this makes display callers get this text rather than PackageName.
        /// </summary>
        public override string PackageNameDisplay
        {
            get { return "Enterprise Edition"; }
        }

        public override string PackagePrefix
        {
            // CRM8 is not among the ExpressPrefix values, so PackageHelper.IsLicenseAllowed
            // returns true for this prefix under ProductType.Full and false under
            // ProductType.Express.
            get { return "CRM8"; }
        }

        #endregion

        #region Constructors

        public PackageLorlaviaReportMinerEdition() : base()
        {
            this.AddModule(new ReportMiningFeatureGroup());
            this.AddModule(new DataflowFeatureGroup());
            this.AddModule(new BasicSourceConnectorsFeatureGroup());
            this.AddModule(new DestinationConnectorsFeatureGroup());
            this.AddModule(new BasicDatabaseConnectorsFeatureGroup());
            this.AddModule(new StandardTransformationsFeatureGroup());
            this.AddModule(new AdvancedTransformationsFeatureGroup());
            this.AddModule(new DataQualityAndProfilingFeatureGroup());
            this.AddModule(new WorkflowOrchestrationFeatureGroup());
            this.AddModule(new SchedulerFeatureGroup());
            this.AddModule(new TeamFunctionalityFeatureGroup());
            this.AddModule(new OCRFeatureGroup());
        }

        #endregion
    }
}
