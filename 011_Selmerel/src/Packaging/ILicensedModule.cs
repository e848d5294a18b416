namespace Selmerel.Packaging
{
    /// <summary>
    /// A designer module that the current package must license; its LicenseCode is checked
    /// against the package's licensed modules.
    /// </summary>
    public interface ILicensedModule : ILicensedItem
    {
    }
}
