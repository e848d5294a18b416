/*
 * Holds the string and character constants shared by the cloud file code: path separators and a
 * dot, the "CP:" marker, names of temporary, local, server, catalog and storage locations,
 * deployment and staging labels, the match-all filter, setting keys and an uppercase localhost
 * HTTPS address.
 */
namespace Selmerel.Core.Files;

/// <summary>
/// Cloud constants
/// </summary>
public static class CloudConstants
{
    public const char BackSlash = '\\';
    public const char ForwardSlash = '/';
    public const char Dot = '.';
    public const string CP = "CP:";

    public const string FSTempString = "FSTemp";
    public const string EmailTempString = "EMTemp";
    public const string Local = "Local";
    public const string ResourceCatalog = "ResourceCatalog";
    public const string Server = "SERVER";
    public const string CloudStorage = "CloudStorage";
    public const string Deployment = "deployment";
    public const string Staging = "staging";
    public const string NoFilter = "*";
    public const string RecentCloudPaths = "RecentCloudPaths";
    public const string Root = "Root";
    public const string CloudConnection = "CloudConnection";

    /// <summary>
    /// The slash characters as strings, constant so that patterns can match them.
    /// </summary>
    public const string BackSlashString = "\\";
    public const string ForwardSlashString = "/";
    
    public const string LOCALHOST = "HTTPS://LOCALHOST";
    /// <summary>
    /// This is a static field rather than a const. It is evaluated once, when the class is first
    /// used, and joins UriPath's CP protocol prefix with ResourceCatalog.
    /// </summary>
    public static string CpResourceCatalogPrefix = $"{UriPath.STR_Prot_Cp}{ResourceCatalog}";
}
