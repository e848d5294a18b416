/*
 * Runs continuously scheduled jobs for many tenant databases from one in-memory queue.
 * ManageSchedules claims schedule rows in one batch: it creates a temporary table, runs the claim,
 * then selects the claimed rows. It sets each row's next run time from the current time and adds
 * it to a bounded queue ordered by NextRunTimer. A background loop started in the constructor
 * takes items, waits until each is due, writes its start time and starts the job.
 * HandleJobCompletion reloads the finished job's row, then marks it inactive, keeps it queued with
 * a new run time, or releases its claim for a later poll.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Scheduler;
using Selmerel.Scheduler.SqlBuilders;
using Selmerel.Transfer;
using MassTransit;
using Selmerel.DataContracts.Server.Server_Entities;
using ICurrentTimeProvider = Selmerel.Core.ICurrentTimeProvider;
using Table = Selmerel.Core.Table;


namespace Selmerel.Transfer
{
    /// <summary>
    /// Server component for managing and executing continuous jobs.
    /// </summary>
    [MultiTenantServerComponentType(MultiTenantServerComponentType.Scheduler)]
    public class ServerComponentContinuousJobsScheduler2 
        : ServerComponentSchedulerBase<ContinuousJobSqlBuilder, ContinuousScheduledJobTransfer>
    {
        /// <summary>
        /// Background loop started by the constructor; StopProcessing waits on it during disposal.
        /// </summary>
        private readonly Task _processingTask;

        private ICurrentTimeProvider TimeProvider { get; }
        /// <summary>
        /// A next run time at most this far from now is kept in memory rather than deferred; see
        /// DeferToNextPoll.
        /// </summary>
        private TimeSpan DelayTolerance { get; } = TimeSpan.FromMilliseconds(1000);
        /// <summary>
        /// A next run time more than this after NextPollTime is deferred to a later poll by
        /// releasing its claim.
        /// </summary>
        private TimeSpan HoldTolerance { get; } = TimeSpan.FromMilliseconds(2000);

        /// <summary>
        /// The comparer orders claimed items by NextRunTimer. The bound of 100 makes Add block
        /// while 100 items are held, so ManageSchedules and HandleJobCompletion wait until the loop
        /// takes items.
        /// </summary>
        private readonly BlockingCollection<ContinuousScheduledJobTransfer> _scheduledItems = new(
            new PriorityConcurrentQueue<ContinuousScheduledJobTransfer>(
                Comparer<ContinuousScheduledJobTransfer>.Create(
                    (x,y) => x.NextRunTimer.CompareTo(y.NextRunTimer)
                )
            ),100);

        /// <summary>
        /// Cancels the processing loop and its current delay; disposed only after StopProcessing
        /// has waited for the loop.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new();


        /// <summary>
        /// Initializes a new instance of the <see cref="ServerComponentContinuousJobsScheduler2"/> class.
        /// </summary>
        public ServerComponentContinuousJobsScheduler2(ITenantServerManager tenantServerManager, ICurrentTimeProvider timeProvider)
            : base(tenantServerManager, timeProvider)
        {
            // Set before the task starts because the loop reads it for every item.
            TimeProvider       = timeProvider;
            // Processing starts as soon as the object exists; the loop blocks on the empty queue
            // until items are added.
            _processingTask    = Task.Run(() => ProcessSchedulesAsync(_cancellationTokenSource.Token));
        }
        
        
        /// <inheritdoc />
        protected override void ManageSchedules(SchedulerQueryExecutionContextMultiDb<ContinuousJobSqlBuilder, ContinuousScheduledJobTransfer> contextMultiDb)
        {
            // Claims rows and reads them back in one batch on the context's transaction.
            var schedules  = ClaimAndGetScheduledItems(contextMultiDb);

            foreach (var schedule in schedules)
            {
                var runContinuouslySchedule = ((RunContinuouslySchedule)schedule.Schedule);
                // The stored next run time is replaced: each claimed item is scheduled from the
                // current time, moved into the schedule's allowed range.
                schedule.NextRunTimer       = runContinuouslySchedule.AdjustNextRunTimeInRange(TimeProvider.GetCurrentTimeWithOffset());
                // May block while the queue holds 100 items.
                _scheduledItems.Add(schedule);
            }  
        }

        /// <summary>
        /// Handles the completion of a scheduled job.
        /// </summary>
        /// <param name="message">The message about the completed job.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        public Task HandleJobCompletion(ConsumeContext<ContinuousScheduledJobMessage> message)
        {
            var (jobStatus, scheduleId, tenantSubdomain) = message.Message;
            
            var dbInfo = GetDatabaseInfo(tenantSubdomain);
            // The context is disposed when the method returns, after any update has committed or
            // rolled back.
            using var context = CreateQueryExecutionContext(dbInfo);

            ContinuousScheduledJobTransfer scheduledItem;
            try
            {
                scheduledItem = GetScheduledItem(context, scheduleId);
            }
            catch (SchedulerException)
            {
                // An unknown schedule id ends the handling without error; nothing is queued or
                // written.
                return Task.CompletedTask;
            }
            
            // Set from the message so later per-tenant database lookups and error events for this
            // item use that tenant.
            scheduledItem.TenantSubdomain = tenantSubdomain;
            var continuouslySchedule      = (RunContinuouslySchedule)scheduledItem.Schedule;
            
            // An abnormal end stops the job only if its schedule does not ask for a rerun; any
            // other status goes on to rescheduling.
            if (jobStatus == JobStatus.Abnormal && !continuouslySchedule.RerunAfterAbnormalJobTermination)
            {
                UpdateJobAsInactive(context, scheduledItem);
                return Task.CompletedTask;
            }
            
            // True means the row has no claim or was handed to the next poll; false means the new
            // time is near enough to keep in memory, and also follows a failed database update.
            var wasRescheduled = UpdateNextRunTime(context, scheduledItem, continuouslySchedule);

            // An inactive row is not queued again.
            if (!wasRescheduled && scheduledItem.IsActive)
            {
                _scheduledItems.Add(scheduledItem);
            }
            
            return Task.CompletedTask;
        }

        private async Task ProcessSchedulesAsync(CancellationToken cancellationToken)
        {
            try
            {
                foreach (var scheduledItem in _scheduledItems.GetConsumingEnumerable(cancellationToken))
                {
                    // Time left until the item is due; an overdue item gives a negative value,
                    // clamped to zero so it starts at once.
                    var msUntilTrigger = scheduledItem.NextRunTimer - TimeProvider.GetCurrentTimeWithOffset();

                    if (msUntilTrigger < TimeSpan.Zero)
                    {
                        msUntilTrigger = TimeSpan.Zero;
                    }

                    try
                    {
                        // Only waits of at least one hour in total are checked against the next
                        // poll; shorter waits are awaited here.
                        if (msUntilTrigger.TotalHours >= 1)
                        {
                            // Advances NextRunTimer and writes it; a true result means the item
                            // has no claim or was handed to the next poll, so it leaves the
                            // in-memory queue without starting.
                            var rescheduled = UpdateNextRunTime(scheduledItem);

                            if (rescheduled)
                            {
                                continue;
                            }
                        }

                        // Only this one item is awaited; items added meanwhile, even earlier ones,
                        // wait until the delay ends. Cancellation here is caught by the handler
                        // below and reported before the enumerator ends the loop.
                        await Task.Delay(msUntilTrigger, cancellationToken);

                        // The start time is written before the job starts; a failed write is
                        // reported but does not stop the start.
                        UpdateLastStarted(scheduledItem, TimeProvider.GetCurrentTimeWithOffset());

                        StartJob(scheduledItem);
                    }
                    catch (Exception ex)
                    {
                        // Errors for one item are reported with its tenant and the loop goes on
                        // with the next item.
                        RaiseErrorEvent(ex, scheduledItem.TenantSubdomain);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // normal shutdown
            }
            finally
            {
                // Once the loop ends no more items can be added; Add then throws instead of
                // blocking on a queue nobody drains.
                _scheduledItems.CompleteAdding();
            }
        }
        /// <summary>
        /// Opens its own context for the item's tenant, since the processing loop has none, and
        /// disposes it after the update.
        /// </summary>
        private bool UpdateNextRunTime(ContinuousScheduledJobTransfer scheduledItem)
        {
            var dbInfo = GetDatabaseInfo(scheduledItem.TenantSubdomain);
            using var context = CreateQueryExecutionContext(dbInfo);

            return UpdateNextRunTime(context, scheduledItem, 
                (RunContinuouslySchedule)scheduledItem.Schedule);
        }

        private void UpdateLastStarted(ContinuousScheduledJobTransfer scheduledItem, DateTimeOffset lastStarted)
        {
            var dbInfo = GetDatabaseInfo(scheduledItem.TenantSubdomain);
            using var context = CreateQueryExecutionContext(dbInfo);

            // Set in memory too, so the item passed on to StartJob carries the same start time.
            scheduledItem.Started = lastStarted;

            var (sqlBuilder, persister, connection, transaction, _) = context;
            var whereCondition = SqlBinaryOperator.Create("Id", scheduledItem.Id, SqlBinaryOperatorType.Equal);
            // Only the Started column is written.
            var sqlUpdate = sqlBuilder.BuildUpdateQuery(scheduledItem, whereCondition, new[] { "Started" });

            try
            {
                persister.RunSqlNonQuery(sqlUpdate, connection, transaction);
                transaction.Commit();
            }
            catch (DbProviderException ex)
            {
                // Errors are rolled back and reported, not rethrown, so the caller goes on.
                transaction.Rollback();
                RaiseErrorEvent(ex, scheduledItem.TenantSubdomain);
            }
        }

        private List<ContinuousScheduledJobTransfer> ClaimAndGetScheduledItems(
            SchedulerQueryExecutionContextMultiDb<ContinuousJobSqlBuilder, ContinuousScheduledJobTransfer> contextMultiDb)
        {
            var (sqlBuilder, persister, connection, transaction, provider) = contextMultiDb;

            // The table that receives the claimed ids, defined for the current database provider.
            var outputTable = ScheduleIdInfo.GetTable(provider);
            
            var query = GetClaimAndSelectQuery(outputTable, sqlBuilder,
                TenantPlaceholderColumn);

            var schedules = persister.RunSqlQuery(query, connection, 
                transaction, TenantPlaceholderColumn)
                .ToList();

            return schedules;
        }

        /// <summary>
        /// The three statements must run in this order: the temporary table must exist before the
        /// claim query writes claimed ids into it, and the select reads back only rows whose ids
        /// are in that table, with the schedules table aliased "st".
        /// </summary>
        private static SqlMultiQuery GetClaimAndSelectQuery(Table outputTable, SchedulesSqlBuilder sqlBuilder, SqlSelectItemColumn tenantSubdomainPlaceholderColumn)
        {
            var createTempTable = new SqlCreateTemporaryTable(outputTable) { DropIfExists = false };
            var claimQuery      = sqlBuilder.BuildClaimQuery(sqlBuilder.GetWhereCondition(), tenantSubdomainPlaceholderColumn, outputTable);
            var selectQuery     = sqlBuilder.BuildSelectQuery(SchedulesSqlBuilder.GetClaimedIdsWhereCondition(outputTable, tenantSubdomainPlaceholderColumn, "st"));

            return new SqlMultiQuery(
                createTempTable,
                claimQuery,
                selectQuery
            );
        }
        /// <summary>
        /// Loads one schedule row by id through the "st" alias and throws SchedulerException when
        /// none matches; HandleJobCompletion catches that and stops.
        /// </summary>
        private static ContinuousScheduledJobTransfer GetScheduledItem(
            SchedulerQueryExecutionContext<ContinuousJobSqlBuilder, ContinuousScheduledJobTransfer> context, 
            long scheduleId)
        {
            var (sqlBuilder, persister, connection, transaction, _) = context;

            var whereCondition = SqlBinaryOperator.Create(new SqlColumn("Id", "st"), scheduleId);
            var query = sqlBuilder.BuildSelectQuery(whereCondition);

            var scheduledItem = persister.RunSqlQuery(query, connection, transaction, false, 0, 0).FirstOrDefault();

            if (scheduledItem is null)
                throw new SchedulerException($"Scheduled job with id {scheduleId} not found");

            return scheduledItem;
        }

        private void UpdateJobAsInactive(
            SchedulerQueryExecutionContext<ContinuousJobSqlBuilder, ContinuousScheduledJobTransfer> context,
            ContinuousScheduledJobTransfer scheduledItem)
        {
            // Clearing ClaimedProcessId releases the claim along with deactivating the job; only
            // these two columns are written.
            scheduledItem.IsActive           = false;
            scheduledItem.ClaimedProcessId   = null;
            
            var (sqlBuilder, persister, connection, transaction, _) = context;
            
            var whereCondition = SqlBinaryOperator.Create("Id", scheduledItem.Id, SqlBinaryOperatorType.Equal);
            var sqlUpdate = sqlBuilder.BuildUpdateQuery(scheduledItem, whereCondition, new[] { "IsActive", "ClaimedProcessId" });

            try
            {
                persister.RunSqlNonQuery(sqlUpdate, connection, transaction);
                transaction.Commit();
            }
            catch (DbProviderException ex)
            {
                transaction.Rollback();
                RaiseErrorEvent(ex, scheduledItem.TenantSubdomain);
            }
        }

        private bool UpdateNextRunTime(
            SchedulerQueryExecutionContext<ContinuousJobSqlBuilder, ContinuousScheduledJobTransfer> context,
            ContinuousScheduledJobTransfer scheduledItem,
            RunContinuouslySchedule schedule)
        {
            // A row without a claim is left unwritten and true is returned, so callers drop it
            // from the queue.
            if (string.IsNullOrEmpty(scheduledItem.ClaimedProcessId))
            {
                return true;
            }
            
            // The next time is derived from the current NextRunTimer and the records written so
            // far, zero when unknown, then moved into the schedule's allowed range.
            scheduledItem.NextRunTimer = schedule.AdjustNextRunTimeInRange(
                schedule.GetNextRunTime(scheduledItem.NextRunTimer, scheduledItem.TotalRecordsWritten ?? 0));

            var properties = new List<string> { nameof(ScheduledJob.NextRunTimer) };
            
            var deferToNextPoll = DeferToNextPoll(scheduledItem.NextRunTimer);

            // A deferred item gives up its claim, and the cleared ClaimedProcessId is written
            // along with NextRunTimer.
            if (deferToNextPoll)
            {
                scheduledItem.ClaimedProcessId = null;
                properties.Add($"{nameof(ContinuousScheduledJobTransfer.ClaimedProcessId)}");
            }
            
            var (sqlBuilder, persister, connection, transaction, _) = context;
            
            var whereCondition = SqlBinaryOperator.Create("Id", scheduledItem.Id, SqlBinaryOperatorType.Equal);
            var sqlUpdate = sqlBuilder.BuildUpdateQuery(scheduledItem, whereCondition, properties.ToArray());

            try
            {
                persister.RunSqlNonQuery(sqlUpdate, connection, transaction);
                transaction.Commit();
                return deferToNextPoll;
            }
            catch (DbProviderException ex)
            {
                transaction.Rollback();
                RaiseErrorEvent(ex, scheduledItem.TenantSubdomain);
                // On failure the in-memory NextRunTimer and claim keep their new values though the
                // row is rolled back, and the item is treated as kept in memory.
                return false;
            }
        }

        /// <summary>
        /// With NextPollTime 30 s after now, a run 0.5 s from now is within DelayTolerance and
        /// stays; one at 31 s is 1 s past the poll, within HoldTolerance, and stays; one at 60 s is
        /// 30 s past the poll and is deferred.
        /// </summary>
        private bool DeferToNextPoll(DateTimeOffset scheduledItemNextRunTimer)
        {
            // DateTimeOffset subtraction compares instants, so converting to UTC does not change
            // the differences below.
            var now = TimeProvider.GetCurrentTime().ToUniversalTime();
            
            if ((scheduledItemNextRunTimer - now) <= DelayTolerance)
            {
                return false;
            }

            if ((scheduledItemNextRunTimer - NextPollTime) > HoldTolerance) return true;
            
            // Same comparison as above, so reaching here returns false and the run is kept.
            return (scheduledItemNextRunTimer - NextPollTime) > HoldTolerance;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The loop is stopped and awaited before the token source and queue it uses are
                // disposed.
                StopProcessing();
                _cancellationTokenSource.Dispose();
                _scheduledItems.Dispose();
            }
            
            base.Dispose(disposing);
        }

        private void StopProcessing()
        {
            _cancellationTokenSource.Cancel();
            // Makes any further Add throw; the loop itself ends through the cancelled token.
            _scheduledItems.CompleteAdding();
            // Blocks until the loop has ended; the loop catches the cancellation, so Wait returns
            // without throwing.
            _processingTask.Wait();
        }
    }
}
