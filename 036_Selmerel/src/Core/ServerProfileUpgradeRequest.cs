namespace Selmerel.Core;

/// <summary>
/// A server profile to write into the repository at DbInfo when that repository is upgraded.
/// </summary>
public class ServerProfileUpgradeRequest
{
    public ServerProfileUpgradeRequest()
    {
    }

    public ServerProfileUpgradeRequest(ServerProfile profile, DatabaseInfo dbInfo)
    {
        Profile = profile;
        DbInfo = dbInfo;
    }

    public ServerProfile Profile { get; set; }

    public DatabaseInfo DbInfo { get; set; }
}
