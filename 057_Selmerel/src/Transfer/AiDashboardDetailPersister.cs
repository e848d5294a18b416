/*
 * Keeps the entries that tie chat messages to AI dashboards, opening and disposing one connection
 * per call. Each lookup sets only the filter fields it needs: the entry id, the message id, the
 * dashboard id, or the dashboard and message ids together. It then passes that filter to the base
 * Query. Single-item lookups take the first row or null, while the dashboard lookup returns every
 * match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;

namespace Selmerel.Transfer;

public class AiDashboardDetailPersister : HostDbPersisterWithParams<AiDashboardDetail>
{
    public AiDashboardDetailPersister(DatabaseInfo dbInfo) : base(dbInfo)
    {
        DbInfo = dbInfo;
    }

    public void SaveAiDashboardDetail(AiDashboardDetail aiDashboardDetail)
    {
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.WriteWait);
        Save(aiDashboardDetail, dbConn);
    }

    public List<AiDashboardDetail> GetAiDashboard()
    {
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var aiDashboardDetail = FetchAll(dbConn);

        return aiDashboardDetail.ToList();
    }
    
    public AiDashboardDetail GetAiDashboardDetailById(Guid id)
    {
        var filter = new AiDashboardDetailFilter()
        {
            Id = id,
        };
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var dashboard = Query(filter, dbConn).FirstOrDefault();

        return dashboard;
    }
    
    /// <summary>
    /// If a message appears on several dashboards, only the first row the query returns is given
    /// back.
    /// </summary>
    public AiDashboardDetail GetAiDashboardDetailByMessageId(Guid messageId)
    {
        var filter = new AiDashboardDetailFilter()
        {
            MessageId = messageId,
        };
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var dashboard = Query(filter, dbConn).FirstOrDefault();

        return dashboard;
    }

    /// <summary>
    /// Any entry matching both ids counts as pinned, so the result is false only when the query
    /// yields no row.
    /// </summary>
    public bool IsMessageAlreadyPinnedAgainstDashboard(Guid dashboardId, Guid messageId)
    {
        var filter = new AiDashboardDetailFilter()
        {
            DashboardId = dashboardId,
            MessageId = messageId
        };

        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var dashboardDetail = Query(filter, dbConn).FirstOrDefault();

        return dashboardDetail != null;
    }
    
    /// <summary>
    /// Returns every entry for the dashboard as a list, which is empty when none match.
    /// </summary>
    public List<AiDashboardDetail> GetAiDashboardDetailByDashboardId(Guid dashboardId)
    { 
        var filter = new AiDashboardDetailFilter()
        {
            DashboardId = dashboardId,
        };
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var dashboardDetail = Query(filter, dbConn);

        return dashboardDetail.ToList();
    }
    
    /// <summary>
    /// The id is the key of the detail entry itself, not a dashboard id or a message id.
    /// </summary>
    public void DeleteAiDashboardDetail(Guid id)
    {
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        DeleteWithKey(id, dbConn);
    }
}
