namespace Selmerel.Transfer.Server;

/// <summary>
/// An active member of the server cluster: its address (host:port) and its status.
/// </summary>
public class ClusterServer
{
    public string ServerUri { get; set; }

    public string Status { get; set; }
}
