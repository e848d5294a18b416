namespace QuaneniaSoftware.Products.SyntaxEditor.Addons.Python
{
    /// <summary>
    /// Provides product version and other additional assembly information.
    /// </summary>
    public sealed class AssemblyInfo : QuaneniaSoftware.Products.AssemblyInfo
    {
        private static AssemblyInfo threadSafeSingleton;

        private AssemblyInfo()
        {
        }

        /// <summary>
        /// Gets the singleton instance of the <see cref="AssemblyInfo"/>.
        /// </summary>
        public static AssemblyInfo Instance
        {
            get
            {
                if (threadSafeSingleton == null)
                {
                    threadSafeSingleton = new AssemblyInfo();
                }
                return threadSafeSingleton;
            }
        }

        /// <summary>
        /// Gets the type of license this assembly is.
        /// </summary>
        public override AssemblyLicenseType LicenseType
        {
            get
            {
                return AssemblyLicenseType.Unbundled;
            }
        }

        /// <summary>
        /// Gets the targeted platform framework of the assembly.
        /// </summary>
        public override AssemblyPlatform Platform
        {
            get
            {
                return AssemblyPlatform.Wpf;
            }
        }

        /// <summary>
        /// Gets the product code for the assembly.
        /// </summary>
        public sealed override string ProductCode
        {
            get
            {
                return "Python";
            }
        }

        /// <summary>
        /// Gets the product ID that this assembly contributes to.
        /// </summary>
        public sealed override int ProductId
        {
            get
            {
                return 65536;
            }
        }
    }
}
