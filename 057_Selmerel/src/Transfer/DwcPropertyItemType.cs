/*
 * Property value kinds: a single value, a file path, or database, FTP or web connection info.
 */
namespace Selmerel.Transfer;

public enum DwcPropertyItemType
{
    SingleValue,
    FilePath,
    DbInfo,
    FtpConnectInfo,
    WebConnectInfo
}
