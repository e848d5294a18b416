/*
 * Saves, lists, looks up and deletes AI dashboards, opening a connection per call that is disposed
 * when the call returns. Lookups fill an AiDashboardFilter with either the dashboard id or a user
 * id. The id lookup yields the first match or null, while the user lookup gathers every match into
 * a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;

namespace Selmerel.Transfer;

public class AiDashboardPersister : HostDbPersisterWithParams<AiDashboard>
{
    public AiDashboardPersister(DatabaseInfo dbInfo) : base(dbInfo)
    {
        DbInfo = dbInfo;
    }

    public void SaveAiDashboard(AiDashboard aiDashboard)
    {
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.WriteWait);
        Save(aiDashboard, dbConn);
    }

    public List<AiDashboard> GetAiDashboard()
    {
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        // FetchAll applies no filter, so the list holds every stored dashboard.
        var aiDashboard = FetchAll(dbConn);

        return aiDashboard.ToList();
    }
    
    public AiDashboard GetAiDashboardsById(Guid id)
    {
        var filter = new AiDashboardFilter()
        {
            Id = id,
        };
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var dashboard = Query(filter, dbConn).FirstOrDefault();

        return dashboard;
    }
    
    public List <AiDashboard> GetAiDashboardsByUserId(string userId)
    {
        var filter = new AiDashboardFilter()
        {
            UserId = userId,
        };
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        var dashboard = Query(filter, dbConn);

        return dashboard.ToList();
    }
    
    public void DeleteAiDashboard(Guid id)
    {
        using var dbConn = CreateAndOpenConnection(HostConnectionUsage.ReadWait);
        DeleteWithKey(id, dbConn);
    }
}
