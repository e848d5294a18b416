/*
 * Groups the server name, job id, database and user info, and connection properties for one job,
 * as settable properties with no logic.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class SingleJobInfo
{
    public string ServerName { get; set; }
    public long JobId { get; set; }
    public DatabaseInfo DbInfo { get; set; }
    public UserInfo UserInfo { get; set; }
    public ServerConnectProperties ServerConnectProperties { get; set; }
}
