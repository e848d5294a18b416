/*
 * Declares a package that adds one feature group, UnlicesendFeatureGroup, and overrides only its
 * name; PackageUnactivated derives from it.
 */
namespace Selmerel.Packaging.PriceMatrixPackages
{
    internal class PackageUnlicensed : PriceMatrixPackage
    {
        #region Properties

        public override string PackageName
        {
            get { return "Unlicensed"; }
        }

        #endregion

        #region Constructors

        public PackageUnlicensed() : base()
        {
            this.AddModule(new UnlicesendFeatureGroup());
        }

        #endregion
    }
}
