using Selmerel.Core;

namespace Selmerel.ServerManager;

/// <summary>
/// Provides information about the state of the current server
/// </summary>
public static class ServerInfoProvider
{
    /// <summary>
    /// The server counts as up only when the whole chain from client to current server name is
    /// non-null; any missing link reads as down.
    /// </summary>
    public static bool IsServerUp()
    {
        return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName != null;
    }
}
