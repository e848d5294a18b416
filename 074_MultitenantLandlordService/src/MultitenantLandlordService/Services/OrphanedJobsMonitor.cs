/*
 * Every 60 seconds, marks as terminated the jobs matched by an update that JobInfoPersister builds
 * from the alive worker and AI service names. It then raises a server-shutdown event for each
 * tenant whose jobs changed. The update's WHERE clause also drives the select that lists the
 * affected jobs, so both look at the same rows. Active tenants are grouped by shared database, so
 * each group needs one connection and one cross-tenant query, while the update runs once per
 * tenant schema. Errors are raised as events and written to the console, and cancellation is
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using MultitenantLandlordService.Services.PeriodicBackgroundServices;

namespace MultitenantLandlordService.Services;

public sealed class OrphanedJobsMonitor(ITenantManagementService tenantManagementService)
    : PeriodicBackgroundService
{
    private readonly ITenantManagementService _tenantManagementService = tenantManagementService;

    /// <summary>
    /// Synthesized per-row column that carries the subdomain alongside each orphan row
    /// when the query spans multiple tenant DBs.
    /// </summary>
    private static readonly SqlSelectItemColumn
        TenantPlaceholderColumn =
            new(new SqlColumn("TenantSubdomain", null, null), null);

    protected override TimeSpan Period => TimeSpan.FromSeconds(60);

    protected override Task TickAsync(CancellationToken ct)
    {
        try
        {
            var activeDbInfos = GetActiveDbInfos(_tenantManagementService);
            // With no active tenants there is nothing to scan this tick.
            if (activeDbInfos.Count == 0)
            {
                return Task.CompletedTask;
            }

            var aliveEndpoints = GetAliveEndpoints(_tenantManagementService);
            // With no alive endpoints the tick stops before building the update, so an empty
            // endpoint list never reaches it.
            if (aliveEndpoints.Count == 0)
            {
                return Task.CompletedTask;
            }

            // Built once per tick and reused for every group and tenant, since it depends only on
            // the endpoint list.
            var update = JobInfoPersister.BuildChangeRunningToTerminatedSqlCodeDom(aliveEndpoints);

            // One iteration per shared DB instance rather than per tenant.
            foreach (var sharedDb in activeDbInfos.GroupBy(d => (d.Server, d.Database, d.DataProvider)))
            {
                ct.ThrowIfCancellationRequested();

                // Any member can supply the connection because the group shares server, database
                // and provider. Example: tenants with schemas a and b on the same server and
                // database form one group and one connection.
                var representative = sharedDb.First();
                using var conn = representative.CreateAndOpenConnection();
                var siblings = sharedDb.ToList();

                // Find orphans across every tenant sharing this DB.
                var orphaned = GetOrphanedJobs(conn, siblings, update);

                // Update each tenant's jobs separately, using that tenant's DbInfo schema.
                foreach (var dbInfo in sharedDb)
                {
                    ct.ThrowIfCancellationRequested();

                    // Rows are assigned to a tenant by comparing their TenantName with that
                    // tenant's schema. Tenants with no matching rows skip the update.
                    var orphanedForThisTenant = orphaned
                        .Where(j => j.TenantName == dbInfo.Schema)
                        .ToList();
                    if (orphanedForThisTenant.Count == 0)
                    {
                        continue;
                    }

                    // The update is re-run rather than applied to the ids just found. Its row
                    // count can therefore differ from the select if jobs changed in between.
                    var terminated = MarkOrphanedJobs(conn, dbInfo, update);

                    // The SQL text is generated with this tenant's DbInfo, so the event records
                    // the statement for the right schema.
                    var updateSql = dbInfo
                        .CreateSqlCodeGenerator(update)
                        .GenerateSql();

                    RaiseShutdownEventIfAny(orphanedForThisTenant, updateSql, terminated);
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Host is shutting down — let the loop exit cleanly.
        }
        catch (Exception ex)
        {
            // The sender is null. After reporting, the tick still returns a completed task.
            JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex, null));
            Console.WriteLine(ex);
        }

        return Task.CompletedTask;
    }

    private static List<DatabaseInfo> GetActiveDbInfos(ITenantManagementService svc)
    {
        var tenants = svc.GetTenants(new TenantInfoFilter { IsActive = true });
        // Tenants sharing a database yield equal DbInfo keys, and the grouping in TickAsync merges
        // them.
        return tenants.Select(t => t.ServerDbInfo).ToList();
    }

    private static List<string> GetAliveEndpoints(ITenantManagementService svc)
    {
        // Distinct keeps a name that appears in both lists only once in the update's endpoint
        // list.
        return svc.GetAliveWorkers()
            .Concat(svc.GetAliveAiServices())
            .Distinct()
            .ToList();
    }

    private static List<OrphanedJobInfo> GetOrphanedJobs(
        IDbConnection conn,
        IReadOnlyList<DatabaseInfo> dbInfos,
        SqlUpdate update)
    {
        var persister = new MultiTenantDbPersisterWithParams<OrphanedJobInfo>(dbInfos, true);

        var query = BuildOrphanedJobsSelectQuery(update);

        return persister
            .RunSqlQuery(query, conn, null, TenantPlaceholderColumn)
            .ToList();
    }

    private static int MarkOrphanedJobs(
        IDbConnection conn,
        DatabaseInfo dbInfo,
        SqlUpdate update)
    {
        var persister = new DbPersister2<OrphanedJobInfo>(dbInfo, true);

        // Each tenant's update runs in its own transaction. If the statement throws, the
        // transaction is disposed without commit.
        using var tran = conn.BeginTransaction();
        var terminated = persister.RunSqlNonQuery(update, conn, tran);
        tran.Commit();

        return terminated;
    }

    private static void RaiseShutdownEventIfAny(
        List<OrphanedJobInfo> orphaned,
        string updateSql,
        int terminated)
    {
        // Zero terminated rows means no event, even when the select found orphans.
        if (terminated <= 0)
        {
            return;
        }

        JaldaLinContext.EventManager.RaiseEvent(
            new ServerShutdownEvent(
                new OrphanedJobInfos(orphaned),
                updateSql,
                terminated));
    }

    /// <summary>
    /// Columns returned by <see cref="OrphanedJobInfo"/>.
    /// </summary>
    private static SqlQuery BuildOrphanedJobsSelectQuery(SqlUpdate update)
    {
        // Reusing the update's WHERE clause makes the select report the rows the update targets.
        // The READPAST hint lets SQL Server skip rows locked by other transactions instead of
        // waiting on them.
        var query = new SqlQuery(JobInfo.Definition.Name)
        {
            Where = update.Where,
        };

        ((SqlTable)query.From.Table).Hints.Add("READPAST");

        query.Select.AddColumns(
            nameof(JobInfo.Id),
            nameof(JobInfo.WorkerName),
            nameof(JobInfo.Name),
            nameof(JobInfo.Status),
            nameof(JobInfo.CreateDtTm),
            nameof(JobInfo.UpdateDtTm),
            TenantPlaceholderColumn.Column.Name);

        return query;
    }
}
