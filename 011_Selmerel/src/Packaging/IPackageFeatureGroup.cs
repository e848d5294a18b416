namespace Selmerel.Packaging
{
    /// <summary>
    /// Represents a group of licensed features.
    /// </summary>
    interface IPackageFeatureGroup
    {
        /// <summary>
        /// Returns the name that represents the module being licensed.
        /// </summary>
        string ModuleName { get; }

        /// <summary>
        /// Returns the list of all licensed items which includes all the products and features.
        /// </summary>
        LicensedItems LicensedItems { get; }
    }
}
