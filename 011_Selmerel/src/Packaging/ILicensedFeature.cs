namespace Selmerel.Packaging
{
    /// <summary>
    /// A feature that the current package must license; its LicenseCode is checked against the
    /// package's licensed features.
    /// </summary>
    public interface ILicensedFeature : ILicensedItem
    {
    }
}
