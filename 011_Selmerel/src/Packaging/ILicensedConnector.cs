namespace Selmerel.Packaging
{
    /// <summary>
    /// A source or destination connector that the current package must license; its LicenseCode
    /// is checked against the package's licensed connectors.
    /// </summary>
    public interface ILicensedConnector : ILicensedItem
    {
    }
}
