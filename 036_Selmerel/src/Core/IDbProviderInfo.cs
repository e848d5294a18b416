
/*
 * Read-only description of a database provider: its display and diagnostic text, its driver,
 * factory and provider type names, and where its factory is found. It also carries flags for
 * installed, legacy, remotable and internal use. DriverTypeName is the only member that can be
 * set.
 */
namespace Selmerel.Core
{
    public interface IDbProviderInfo
    {
        string DiagnosticString { get; }
        string DisplayName { get; }
        string DriverTypeName { get; set; }
        ErrorInfo ErrorInfo { get; }
        DbProviderFactoryLocationType FactoryLocationType { get; }
        string FactoryTypeName { get; }
        bool ForInternalUse { get; }
        DbProviderInterfaceType InterfaceType { get; }
        bool IsInstalled { get; }
        bool IsLegacy { get; }
        /// <summary>
        /// Nullable, so licensing can be unknown as well as true or false.
        /// </summary>
        bool? IsLicensed { get; }
        bool IsRemotable { get; }
        string LicenseCode { get; }
        string DriverAssembly { get; }
        DataProviderType ProviderType { get; }
        string ProviderTypeName { get; }
        bool SupportsInternalDataModel { get; }
    }
}
