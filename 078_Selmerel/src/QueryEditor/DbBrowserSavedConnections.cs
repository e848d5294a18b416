/*
 * Holds saved database and FTP connection lists and two visibility flags; each constructor copies
 * the given arrays into get-only lists that start empty, and a null array makes AddRange throw.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor;

public class DbBrowserSavedConnections
{
    public List<DatabaseInfo> DbInfos { get; } = new List<DatabaseInfo>();
    public List<FtpConnectInfo> FtpInfos { get; } = new List<FtpConnectInfo>();

    public DbBrowserSavedConnections()
    {
        
    }
    public DbBrowserSavedConnections(DatabaseInfo[] dbInfos)
    {
        DbInfos.AddRange(dbInfos);
    }

    public DbBrowserSavedConnections(DatabaseInfo[] dbInfos, FtpConnectInfo[] ftpInfos)
    {
        DbInfos.AddRange(dbInfos);
        FtpInfos.AddRange(ftpInfos);
    }
    public bool ShowProjectSources { get; set; }
    public bool ShowCatalogSources { get; set; }

}
