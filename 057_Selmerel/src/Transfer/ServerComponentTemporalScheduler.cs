/*
 * Starts due time-based scheduled jobs across all tenant databases, one poll at a time.
 * ManageSchedules selects due items with the temporal SQL builder and starts each one. It then
 * stamps the start time and either deletes the schedule, for disposable items, or stores the next
 * run time. Each delete and update uses a per-tenant persister but runs on the shared connection
 * and transaction that the base class commits. Database errors are raised as error events. A
 * failed delete throws and ends the loop.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Scheduler;
using Selmerel.Scheduler.SqlBuilders;
using ICurrentTimeProvider = Selmerel.Core.ICurrentTimeProvider;

namespace Selmerel.Transfer;

[MultiTenantServerComponentType(MultiTenantServerComponentType.Scheduler)]
public class ServerComponentTemporalScheduler
    : ServerComponentSchedulerBase<TemporalSchedulesSqlBuilder, ScheduledJobTransfer>
{
    private readonly ICurrentTimeProvider _currentTimeProvider;

    public ServerComponentTemporalScheduler(ITenantServerManager tenantServerManager,
                                            ICurrentTimeProvider currentTimeProvider)
        : base(tenantServerManager, currentTimeProvider)
    {
        _currentTimeProvider = currentTimeProvider;
    }

    protected override void ManageSchedules(
        SchedulerQueryExecutionContextMultiDb<TemporalSchedulesSqlBuilder, ScheduledJobTransfer> contextMultiDb)
    {
        var (sqlBuilder, persister, connection, transaction, _) = contextMultiDb;

        var temporalSqlBuilder = (TemporalSchedulesSqlBuilder)sqlBuilder;
        var query = temporalSqlBuilder.BuildSelectQuery(BuildSelectQueryWhere(temporalSqlBuilder));
        // Passed to RunSqlQuery together with the query.
        var tenantSubdomainPlaceholderColumn = GetTenantSubdomainPlaceholderColumn(query);

        try
        {
            var scheduledItems = persister.RunSqlQuery(query, connection, transaction, tenantSubdomainPlaceholderColumn);
            // For providers other than Zettabyte, ToList reads the whole result before the loop
            // runs updates and deletes on the same connection and transaction.
            if (contextMultiDb.Provider.ProviderType != DataProviderType.Zettabyte)
                scheduledItems = scheduledItems.ToList();

            foreach (var scheduledItem in scheduledItems)
            {
                var id = StartJob(scheduledItem);

                // The item is left unchanged in the database when its tenant has no server.
                if (id == 0) continue;

                // The start time is both stored and used as the base for the next timer.
                scheduledItem.Started = _currentTimeProvider.GetCurrentTimeWithOffset();

                var schedule = scheduledItem.Schedule;
                // Set before the update below, which writes IsActive.
                if (schedule is RunOnceSchedule)
                    //Stops the schedule from being reactivated
                    scheduledItem.IsActive = false;

                if (string.IsNullOrEmpty(scheduledItem.Name)) SetNameFromFile(scheduledItem);

                // If the delete fails, a SchedulerException is thrown. It is not a
                // DbProviderException, so it skips the catch below, ends the loop and reaches
                // Poll's handler.
                if (scheduledItem.IsDisposable)
                    DeleteSchedule(scheduledItem, connection, transaction);
                else
                {
                    scheduledItem.NextRunTimer = schedule.CalculateNextTimerUtc(scheduledItem.Started);
                    UpdateScheduledItem(scheduledItem, contextMultiDb);
                }
            }
        }
        catch (DbProviderException ex)
        {
            RaiseErrorEvent(ex);
        }
    }

    private void DeleteSchedule(ScheduledJobTransfer scheduledItem, IDbConnection connection,
                                IDbTransaction transaction)
    {
        // The persister is built for this item's tenant database, but the delete runs on the
        // shared connection and transaction.
        var dbInfo = GetDatabaseInfo(scheduledItem.TenantSubdomain);
        var persister = new ScheduledJobTransferPersister2(new[] { dbInfo });

        var rowsAffected = persister.Delete(scheduledItem, connection, transaction);

        // Exactly one row must be removed; zero or several rows count as failure.
        if (rowsAffected != 1)
            throw new SchedulerException(
                $"Failed to delete scheduled job with id: {scheduledItem.Id}");
    }

    private void UpdateScheduledItem(ScheduledJobTransfer scheduledItem,
                                     SchedulerQueryExecutionContextMultiDb<TemporalSchedulesSqlBuilder,
                                         ScheduledJobTransfer> contextMultiDb)
    {
        var (qBuilder, persister, connection, transaction, _) = contextMultiDb;

        // Only these four columns are written; the other fields of the item are left as stored.
        var fieldsToUpdate = new[] { nameof(ScheduledJobTransfer.NextRunTimer), nameof(ScheduledJobTransfer.IsActive), nameof(ScheduledJobTransfer.Started), nameof(ScheduledJobTransfer.Name) };
        var query = qBuilder.BuildUpdateQuery(scheduledItem,
            SqlBinaryOperator.Create(nameof(ScheduledJobTransfer.Id), scheduledItem.Id),
            fieldsToUpdate);

        var dbInfo = GetDatabaseInfo(scheduledItem.TenantSubdomain);
        var temporalScheduledJobPersister = new ScheduledJobTransferPersister2(new[] { dbInfo });

        try
        {
            // Any nonzero row count means success. A count of 0 falls through to the error event
            // below, and the loop goes on with the next item.
            if (temporalScheduledJobPersister.RunSqlNonQuery(query, connection, transaction) != 0) return;
        }
        catch (DbProviderException ex)
        {
            // Reported with the tenant and not rethrown, so the other items are still processed.
            RaiseErrorEvent(ex, scheduledItem.TenantSubdomain);
            return;
        }

        var message = $"Failed to update scheduled job with id: {scheduledItem.Id}";
        RaiseErrorEvent(new ErrorInfo(message), scheduledItem.TenantSubdomain);
    }

    /// <summary>
    /// Virtual, so subclasses can change which schedules are selected.
    /// </summary>
    protected virtual SqlBinaryOperator BuildSelectQueryWhere(TemporalSchedulesSqlBuilder temporalSqlBuilder) =>
        temporalSqlBuilder.GetWhereCondition();

    private static void SetNameFromFile(ScheduledJobTransfer scheduledItem)
    {
        scheduledItem.Name = FilePath.GetFileName(scheduledItem.FilePathResolved.UncPath);
        // Caps the name at 80 characters; a 100-character file name keeps its first 80. A null
        // name skips the cap.
        if (scheduledItem.Name?.Length > 80)
            scheduledItem.Name = scheduledItem.Name.Substring(0, 80);
    }
}
