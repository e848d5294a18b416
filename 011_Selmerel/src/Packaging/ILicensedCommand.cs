namespace Selmerel.Packaging
{
    /// <summary>
    /// A command that the current package must license; its LicenseCode is checked against the
    /// package's licensed commands.
    /// </summary>
    public interface ILicensedCommand : ILicensedItem
    {
    }
}
