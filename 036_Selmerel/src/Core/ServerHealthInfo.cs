using System;
using System.Collections.Generic;

namespace Selmerel.Core;

/// <summary>
/// The row a server writes about itself in the ServerHealthInfo table at each check-in: its load,
/// licence and component states. A server whose row goes Failed is taken over by the server named
/// in FailoverHandler.
/// </summary>
[Serializable]
[PersistableTable(TableName = "ServerHealthInfo")]
public class ServerHealthInfo
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated)]
    public long Id { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string ServerName { get; set; }

    public string ProductName { get; set; }

    public string Version { get; set; }

    public string OperatingSystem { get; set; }

    public int CpuCount { get; set; }

    public DateTime LastStart { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime LastCheckIn { get; set; }

    public int JobsQueued { get; set; }

    public int JobsRunning { get; set; }

    public int MaxJobsAllowed { get; set; }

    public int DbConnectionsOpen { get; set; }

    [PersistableColumn(EnumStorage = EnumStorage.Name)]
    public ServerStatus Status { get; set; }

    public string FailoverHandler { get; set; }

    public string LicenseKey { get; set; }

    public string LicenseType { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public List<ServerComponentStatusInfo> Components { get; set; } = new List<ServerComponentStatusInfo>();
}
