using System;

namespace Selmerel.Core;

/// <summary>
/// The short state of a server that a client polls (GetServerInfo): its name, cluster, status and
/// the error that keeps it from working, plus what a client needs to work with it (path mappings,
/// staging directory, client versions).
/// </summary>
[Serializable]
public class ServerMonitoringInfo
{
    public string ServerName { get; set; }

    public ServerMonitoringStatus Status { get; set; }

    public ErrorInfo ErrorInfo { get; set; }

    public string ClusterName { get; set; }

    public string ClusterDisplayName { get; set; }

    public bool IsRestServer { get; set; }

    /// <summary>
    /// Whether the server compresses its responses; clients follow it.
    /// </summary>
    public bool CompressResponse { get; set; }

    public bool IsLinuxServer { get; set; }

    public int RunningProcessesCount { get; set; }

    /// <summary>
    /// Running processes that are not AI work.
    /// </summary>
    public int NonAiRunningProcessesCount { get; set; }

    public string StagingDirectory { get; set; }

    public ServerPathMappingList ServerPathMappings { get; set; }

    public string[] IpAddresses { get; set; }

    /// <summary>
    /// The server's clock (UTC) when the info was made.
    /// </summary>
    public DateTime CurrentTime { get; set; }

    public string ServiceName { get; set; }

    public ProductServiceType ProductServiceType { get; set; }

    public string BuildVersion { get; set; }

    public string MajorVersion { get; set; }

    public string MinorVersion { get; set; }

    /// <summary>
    /// The newest client version published, and the lowest one the server accepts.
    /// </summary>
    public string LatestClientVersion { get; set; }

    public string RequiredClientVersion { get; set; }

    /// <summary>
    /// When the server's tables last changed, so a client can tell what to reload.
    /// </summary>
    public LastUpdateDates LastUpdateDates { get; set; }
}
