/*
 * Base package that supplies a default name, display name and prefix, all of which derived
 * packages can override.
 */
namespace Selmerel.Packaging
{
    internal class PriceMatrixPackage : PackageBase
    {
        #region Properties

        public override string PackageName
        {
            get { return "Standard"; }
        }

        /// <summary>
        /// Reads the virtual PackageName, so a subclass that overrides only the name also changes
        /// what is displayed.
        /// </summary>
        public override string PackageNameDisplay
        {
            get { return PackageName; }
        }

        public override string PackagePrefix
        {
            get { return ""; }
        }

        #endregion

        #region Constructors

        public PriceMatrixPackage() : base()
        {
        }

        #endregion
    }
}
