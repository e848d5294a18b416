/*
 * Defines a package that overrides its name and prefix. Its constructor adds twenty-one feature
 * groups through AddModule, the largest set among the packages in these files.
 */
namespace Selmerel.Packaging.PriceMatrixPackages
{
    internal class PackageLorlaviaBeta : PriceMatrixPackage
    {
        #region Properties

        public override string PackageName
        {
            // PackageNameDisplay is not overridden, so the base returns this same name for
            // display.
            get { return "Enterprise Beta"; }
        }

        public override string PackagePrefix
        {
            // PackageHelper.GetPackageFromKey compares this prefix with the part of a key before
            // its last KEY_LENGTH characters. BETA8 is not in PackageHelper.ExpressPrefix, so
            // IsLicenseAllowed accepts it under ProductType.Full and refuses it under
            // ProductType.Express.
            get { return "BETA8"; }
        }

        #endregion

        #region Constructors

        public PackageLorlaviaBeta() : base()
        {
            this.AddModule(new DataflowFeatureGroup());
            this.AddModule(new ReportMiningFeatureGroup());
            this.AddModule(new EdiFeatureGroup());
            this.AddModule(new BasicSourceConnectorsFeatureGroup());
            this.AddModule(new FileSourceConnectorsFeatureGroup());
            this.AddModule(new DestinationConnectorsFeatureGroup());
            this.AddModule(new BasicDatabaseConnectorsFeatureGroup());
            this.AddModule(new DatabaseConnectorsFeatureGroup());
            this.AddModule(new StandardTransformationsFeatureGroup());
            this.AddModule(new AdvancedTransformationsFeatureGroup());
            this.AddModule(new DataQualityAndProfilingFeatureGroup());
            this.AddModule(new WorkflowOrchestrationFeatureGroup());
            this.AddModule(new SchedulerFeatureGroup());
            this.AddModule(new TeamFunctionalityFeatureGroup());
            this.AddModule(new CDCFeatureGroup());
            this.AddModule(new CRMFeatureGroup());
            this.AddModule(new ELTFeatureGroup());
            this.AddModule(new BIConnectorsFeatureGroup());
            this.AddModule(new ODataFeatureGroup());
            this.AddModule(new WebServicesFeatureGroup());
            this.AddModule(new DataModelFeatureGroup());
        }

        #endregion


    }
}
