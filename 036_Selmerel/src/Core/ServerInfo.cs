using System;
using System.Collections.Generic;

namespace Selmerel.Core;

/// <summary>
/// The detailed state of one server (GetServerInfoDetailed): product, version, licence, host,
/// load, open connections and files, and the status of each component. The admin details are
/// left empty when they are hidden from the caller.
/// </summary>
[Serializable]
public class ServerInfo
{
    public ServerInfo()
    {
        ProductName = JaldaLinContext.ApplicationName;
    }

    public string Name { get; set; }

    public string ProductName { get; set; }

    public string Version { get; set; }

    public LicenseInfo LicenseInfo { get; set; }

    public DbProviderDiagnosticInfo ProviderDiagnosticInfo { get; set; }

    public bool IsRestServer { get; set; }

    public bool IsQaOrInstFlagOn { get; set; }

    public string Host { get; set; }

    public string OperatingSystem { get; set; }

    public bool Is64Bit { get; set; }

    public int CPUCount { get; set; }

    /// <summary>
    /// True when the machine has more CPUs than the licence allows.
    /// </summary>
    public bool CPUCountExceeded => LicenseInfo?.LicensedCPUs > 0 && CPUCount > LicenseInfo.LicensedCPUs;

    public TimeSpan UpTime { get; set; }

    public int QueuedJobs { get; set; }

    public int JobsRunning { get; set; }

    public int DbConnections { get; set; }

    public int FileStreams { get; set; }

    public int ThreadCount { get; set; }

    public AObject ActiveConnectionDetail { get; set; }

    public AObject OpenFileDetail { get; set; }

    public List<ServerComponentStatusInfo> ComponentStatusInfos { get; set; } = new List<ServerComponentStatusInfo>();

    /// <summary>
    /// The diagnostics file written with this info, if any.
    /// </summary>
    public string LastDiagnosticsFileWrittenTo { get; set; }

    /// <summary>
    /// Set by the client when the info could not be read.
    /// </summary>
    public string ErrorMessage { get; set; }
}
