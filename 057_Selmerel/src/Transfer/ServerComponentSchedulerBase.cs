/*
 * Runs the shared polling cycle for scheduler components that work across tenant databases. Poll
 * does nothing when there are no databases or the message queue is down; otherwise it opens a
 * multi-database query context and passes it to the subclass's ManageSchedules. The transaction is
 * committed and the connection closed in a finally block, whether ManageSchedules finished or
 * threw. Its exceptions are raised as events and written to the console, so they do not propagate.
 * StartJob and GetHost look up a tenant's server by the item's subdomain. StartJob sets the tenant
 * context before it starts the job.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Oql;
using Selmerel.Scheduler.SqlBuilders;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public abstract class ServerComponentSchedulerBase<TSqlBuilder, TPersistedItem> : MultiTenantServerComponentBase
        where TSqlBuilder : SchedulesSqlBuilder
        where TPersistedItem : ScheduledJob, new()
    {
        private readonly ITenantServerManager _tenantServerManager;
        /// <summary>
        /// Built once in the constructor as a select column named TenantSubdomain, with a null
        /// second argument.
        /// </summary>
        protected readonly SqlSelectItemColumn TenantPlaceholderColumn;

        protected ServerComponentSchedulerBase(ITenantServerManager tenantServerManager,
                                               ICurrentTimeProvider currentTimeProvider)
            : base(tenantServerManager, currentTimeProvider)
        {
            _tenantServerManager = tenantServerManager;
            TenantPlaceholderColumn = new SqlSelectItemColumn(new SqlColumn("TenantSubdomain"), null);
        }


        /// <inheritdoc cref="MultiTenantServerComponentBase.Poll" />
        protected override void Poll(IReadOnlyList<DatabaseInfo> dbInfos)
        {
            if (dbInfos.Count == 0) return;
            if (!JaldaLinContext.IsMessageQueueWorking) return;
            using var ctx = CreateQueryExecutionContext(dbInfos);
            // Null means creating the context failed with a DbProviderException, which has already
            // been raised as an event, so this cycle is skipped.
            if (ctx == null) return;
            // Taken before the try so the finally block can reach it.
            var transaction = ctx.Transaction;

            try
            {
                ManageSchedules(ctx);
            }
            catch (Exception ex)
            {
                // Swallowed after reporting, so one failed cycle does not end polling.
                JaldaLinContext.EventManager.RaiseEvent(new UnhandledExceptionEvent(ex, this));
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // The commit runs even after an exception, so writes that ManageSchedules finished
                // before failing are kept.
                transaction.Commit();
                ctx.Connection.Close();
                transaction.Dispose();
            }
        }

        protected abstract void ManageSchedules(
            SchedulerQueryExecutionContextMultiDb<TSqlBuilder, TPersistedItem> contextMultiDb);

        /// <summary>
        /// Tries to create a <see cref="SchedulerQueryExecutionContextMultiDb{TSqlBuilder,TPersistedItem}"/> using <paramref name="dbInfos"/>
        /// </summary>
        /// <param name="dbInfos"> The scheduler database infos to use to create the <see cref="SchedulerQueryExecutionContextMultiDb{TSqlBuilder,TPersistedItem}"/>See <see cref="SchedulerQueryExecutionContextMultiDb{TSqlBuilder,TPersistedItem}"/> for details. </param>
        /// <returns> <see cref="SchedulerQueryExecutionContextMultiDb{TSqlBuilder,TPersistedItem}"/> if successful, otherwise null. </returns>
        protected SchedulerQueryExecutionContextMultiDb<TSqlBuilder, TPersistedItem>?
            CreateQueryExecutionContext(IReadOnlyList<DatabaseInfo> dbInfos)
        {
            try
            {
                return new SchedulerQueryExecutionContextMultiDb<TSqlBuilder, TPersistedItem>(dbInfos);
            }
            catch (DbProviderException ex)
            {
                // Only DbProviderException is caught here; any other exception from the
                // constructor propagates to Poll's caller.
                JaldaLinContext.EventManager.RaiseEvent(
                    new UnhandledExceptionEvent(ex, typeof(ServerComponentTemporalScheduler)));
                return null;
            }
        }

        /// <summary>
        /// Single-database overload with no error handling; it is static, so it uses no instance
        /// state.
        /// </summary>
        protected static SchedulerQueryExecutionContext<TSqlBuilder, TPersistedItem>
            CreateQueryExecutionContext(DatabaseInfo dbInfo) => new(dbInfo);

        protected record ScheduledJobIdInfo(long Id, string TenantSubdomain);

        protected long StartJob(ScheduledJobTransfer scheduledItem)
        {
            var server = (TransferServer)_tenantServerManager.GetServer(scheduledItem.TenantSubdomain);
            // A return of 0 tells callers that no job was started, because the tenant has no
            // server.
            if (server == null) return 0;
            // Set before the user is loaded and the job is started.
            TenantContext.TenantName = scheduledItem.TenantSubdomain;
            // Null when the server has no auth, when the lookup returns null or when no user
            // matches the item's user name.
            TenantContext.User =
                ((IAuthPersister?)server.Auth)?.LoadUsers(new UserQueryFilter
                    { UserName = scheduledItem.UserInfo?.UserName })?.FirstOrDefault();

            var job = new Job(scheduledItem, server);

            // Result blocks this thread until the job manager returns the new job id.
            var id = server.JobManager.StartJob(job, scheduledItem.UserInfo).Result;

            return id;
        }

        /// <summary>
        /// Returns whatever the tenant server manager gives for the subdomain, which may be null.
        /// </summary>
        protected IServerComponentHost GetHost(ScheduledJobTransfer scheduledItem) =>
            _tenantServerManager.GetServer(scheduledItem.TenantSubdomain);
    }
}
