/*
 * Declares the smallest priced package here, with five feature groups and its own name, display
 * name and prefix.
 */
namespace Selmerel.Packaging.PriceMatrixPackages
{
    internal class PackageReportMinerPersonalEdition : PriceMatrixPackage
    {
        #region Properties

        public override string PackageName
        {
            get { return "ReportMiner Personal Use"; }
        }

        public override string PackageNameDisplay
        {
            get { return "Personal Use"; }
        }

        public override string PackagePrefix
        {
            // RMP8 is in PackageHelper.ExpressPrefix. Take a 32-character dashless key starting
            // with RMP8: cutting the last 28 characters leaves RMP8. IsLicenseAllowed then returns
            // false under ProductType.Full and true under ProductType.Express.
            get { return "RMP8"; }
        }

        #endregion

        #region Constructors

        public PackageReportMinerPersonalEdition() : base()
        {
            this.AddModule(new ReportMiningFeatureGroup());
            this.AddModule(new DestinationConnectorsFeatureGroup());
            this.AddModule(new BasicDatabaseConnectorsFeatureGroup());
            this.AddModule(new StandardTransformationsFeatureGroup());
            this.AddModule(new DataQualityAndProfilingFeatureGroup());
        }

        #endregion
    }
}
