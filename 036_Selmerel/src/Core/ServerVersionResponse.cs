namespace Selmerel.Core;

/// <summary>
/// Exchanged between server and client so the client can compare its own version.
/// </summary>
[Serializable]
public class ServerVersionResponse
{
    /// <summary>
    /// Oldest client version this server accepts.
    /// </summary>
    public string MinimumClientVersion { get; set; }
    
    /// <summary>
    /// Latest Client
    /// </summary>
    public string LatestClientVersion { get; set; }
    
    /// <summary>
    /// URl to download the Latest Version
    /// </summary>
    public string ClientInstallerUrl { get; set; }    
}
