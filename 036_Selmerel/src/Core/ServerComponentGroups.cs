using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core;

/// <summary>
/// The server components each group of a server profile runs, and the components a license lets a
/// server run.
/// </summary>
public static class ServerComponentGroups
{
    /// <summary>
    /// A new list for every call, so callers may change it. None and unknown groups give an empty list.
    /// </summary>
    public static List<ServerComponentTypes> GetServerComponentTypeList(ServerComponentGroupType groupType)
    {
        return groupType switch
        {
            ServerComponentGroupType.Inproc => [..Inproc],
            ServerComponentGroupType.InprolorlaVia => [..Inproc],
            ServerComponentGroupType.Service => [..Service],
            ServerComponentGroupType.Default => [..Service],
            ServerComponentGroupType.SingleJobExecutive => [..SingleJobExecutive],
            ServerComponentGroupType.Worker => [..Worker],
            ServerComponentGroupType.AiService => [..AiService],
            ServerComponentGroupType.Scheduler => [..Scheduler],
            ServerComponentGroupType.All => Enum.GetValues<ServerComponentTypes>()
                .Where(t => t != ServerComponentTypes.All)
                .Distinct()
                .ToList(),
            _ => []
        };
    }

    /// <summary>
    /// A single job server runs only the single job manager; any other server may run every
    /// component.
    /// </summary>
    public static List<ServerComponentTypes> GetAllowedComponents(ILicenseManager licenseManager)
    {
        if (licenseManager != null && licenseManager.SingleJobServer)
        {
            return GetServerComponentTypeList(ServerComponentGroupType.SingleJobExecutive);
        }

        // The single job manager serves only the single-job server: the others would take it for their job manager.
        return GetServerComponentTypeList(ServerComponentGroupType.All)
            .Where(t => t != ServerComponentTypes.SingleJobManager)
            .ToList();
    }

    /// <summary>
    /// The in-process set: the in-proc and preview job managers.
    /// </summary>
    private static readonly ServerComponentTypes[] Inproc =
    [
        ServerComponentTypes.InProcJobManager,
        ServerComponentTypes.PreviewJobManager
    ];

    /// <summary>
    /// The permanent service components: every component except the in-proc job manager.
    /// </summary>
    private static readonly ServerComponentTypes[] Service =
    [
        ServerComponentTypes.JobManager,
        ServerComponentTypes.ScheduledJobManager,
        ServerComponentTypes.Scheduler,
        ServerComponentTypes.FileDropListener,
        ServerComponentTypes.DroppedFileProcessor,
        ServerComponentTypes.RequestProcessor,
        ServerComponentTypes.ServerHealthMonitor,
        ServerComponentTypes.FailoverProcessor,
        ServerComponentTypes.ConfigUiSupport,
        ServerComponentTypes.PreviewJobManager,
        ServerComponentTypes.DbAgent,
        ServerComponentTypes.VirtualDataModel,
        ServerComponentTypes.Authorization
    ];

    private static readonly ServerComponentTypes[] SingleJobExecutive =
    [
        ServerComponentTypes.SingleJobManager
    ];

    private static readonly ServerComponentTypes[] Worker =
    [
        ServerComponentTypes.JobManager
    ];

    private static readonly ServerComponentTypes[] Scheduler =
    [
        ServerComponentTypes.Scheduler,
        ServerComponentTypes.ScheduledJobManager
    ];

    private static readonly ServerComponentTypes[] AiService =
    [
        ServerComponentTypes.AiProcessManager,
        ServerComponentTypes.PythonManager,
        ServerComponentTypes.PythonServerMonitor,
        ServerComponentTypes.McpServer,
        ServerComponentTypes.AiToolFlow
    ];
}
