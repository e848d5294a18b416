/*
 * Reuses PackageUnlicensed, whose constructor adds its single feature group, and changes only the
 * name, which the inherited PackageNameDisplay also returns.
 */
namespace Selmerel.Packaging.PriceMatrixPackages
{
    internal class PackageUnactivated : PackageUnlicensed
    {
        #region Properties

        public override string PackageName
        {
            get { return "Not Activated"; }
        }

        #endregion

        #region Constructors

        public PackageUnactivated() : base()
        { }

        #endregion
    }
}
