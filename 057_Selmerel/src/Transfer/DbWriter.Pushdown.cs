/*
 * All the work happens at close. The writer takes a connection, runs the destination's pushdown
 * DML inside the connection manager's transaction and keeps the affected row count. A failure is
 * captured first so that the connection is returned, completion is raised, the base close runs and
 * the leak-tracker entry is removed. Only then is the failure reported through the
 * unhandled-exception event, and it is not rethrown.
 */
using System;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    // This processor destination receives SQL statement and executes it
    // on the transform result staging DB connection.
    internal class DbWriterPushdown : DbWriter, INotifiesCompletion, IPushdownWriter
    {
        private readonly IPushdownableDestination Dest;

        public DbWriterPushdown(IPushdownableDestination dest, IFlowRuntimeContext context, SharedConnection connection) : base(dest.DbLayout, context, connection)
        {
            Dest = dest;
        }

        public int RecordsAffected { get; private set; }

        protected override void OnClose()
        {
            var conn = AcquireConnection();

            var executor = new PushdownSqlExecution(Dest.PushdownExecutionInfo, conn, ConnectionManager.Transaction, Context);

            Exception ex = null;

            try
            {
                RecordsAffected = executor.RunDml();
            }
            catch (Exception exc)
            {
                HasErrors = true;
                ex = exc;
            }
            finally
            {
                ReturnConnection(conn);
                RaiseCompleted();
                base.OnClose();
                RemoveLeakTrackerEntry();
            }

            // This runs after the finally block, so cleanup is already done; on failure
            // RecordsAffected keeps whatever value it had before.
            if (ex != null)
            {
                RaiseUnhandledException(ex);
            }
        }
    }
}
