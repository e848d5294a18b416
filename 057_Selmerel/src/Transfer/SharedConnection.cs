/*
 * Wraps one database connection that several dataflow actions share, optionally with a single
 * transaction around all their work. A BlockingCollection seeded with one token in OnInitialize
 * serves as a lock. Acquire takes the token, blocking until it is available or the run is
 * cancelled, and Return puts it back, so holders take turns on the connection. Errors that holders
 * report are counted, and that count decides at close whether the transaction is committed or
 * rolled back. Interlocked counters make closing and transaction completion happen once, even when
 * close is reached more than once.
 */
using Selmerel.Core;
using System.Collections.Concurrent;
using System.Data;
using System.Threading;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class SharedConnection : ProcessorBase, ISharedConnection
    {
        /// <summary>
        /// Empty until OnInitialize adds the token, so an Acquire before initialization waits until
        /// cancellation.
        /// </summary>
        private readonly BlockingCollection<int> ConnectionToken = new BlockingCollection<int>();
        private readonly CancellationTokenSource CancelTokenSource;
        private readonly DataflowItemDataSharedConnection ItemData;

        private int _ErrorCount;
        /// <summary>
        /// Shared by commit and rollback. Only the call that raises it to 1 completes the
        /// transaction, and later calls return without action.
        /// </summary>
        private long _TransactionClosed;
        /// <summary>
        /// Interlocked guard that lets OnClose run its body only on the first call.
        /// </summary>
        private int CloseCalled;
        public string ReservationToken;
        public bool Rollback;

        /// <summary>
        /// Built from a shared-connection item. Because ItemData is set, OnInitialize opens the
        /// connection later rather than here.
        /// </summary>
        public SharedConnection(DataflowItemDataSharedConnection itemData, IFlowRuntimeContext context) : base(itemData.Name)
        {
            Context = context;
            Name = itemData.Name;
            UseTransaction = itemData.UseTransaction;
            ItemData = itemData;
            DbInfo = itemData.DbInfo;
            RollbackOnError = itemData.RollbackOnError;
            IsolationLevel = itemData.IsolationLevel;
            // Acquire and Return read this source's Token without a null check, so the context
            // must carry a CancellationTokenSource.
            CancelTokenSource = Context.CancellationTokenSource;
        }

        /// <summary>
        /// Wraps a connection supplied by the caller. ItemData stays null, so OnInitialize does not
        /// open another connection.
        /// </summary>
        public SharedConnection(DbWriterOptionsBase options, string name, IDbConnection connection,
            IFlowRuntimeContext context)
        {
            Name = name;
            DbInfo = options.DbInfo;
            Connection = connection;
            UseTransaction = options.UseTransactions;
            // Rollback on error is enabled only for CommitAtEndIfNoRecordErrors. Any other commit
            // action commits despite counted errors unless Rollback is set.
            RollbackOnError = options.TransactionCommitAction == TransactionCommitAction.CommitAtEndIfNoRecordErrors;
            IsolationLevel = options.IsolationLevel;
            Context = context;

            CancelTokenSource = Context.CancellationTokenSource;
        }

        private DatabaseInfo DbInfo { get; }
        private IDbProvider Provider => DbInfo.GetProvider();
        public IDbConnection Connection { get; set; }
        public IDbTransaction Transaction { get; set; }
        public string CheckedOutBy { get; set; }

        public bool UseTransaction { get; }

        public bool RollbackOnError { get; set; }

        public int ErrorCount => _ErrorCount;

        public IsolationLevel IsolationLevel { get; set; }

        public void IncrementErrorCount(int incrementBy = 1)
        {
            // Interlocked, so concurrent holders can report errors safely. OnClose reads the total
            // to choose between rollback and commit.
            Interlocked.Add(ref _ErrorCount, incrementBy);
        }

        public SharedConnection Acquire(string acquirer)
        {
            // Blocks until the token is present, and throws OperationCanceledException if the run
            // is cancelled first.
            ConnectionToken.Take(CancelTokenSource.Token);
            CheckedOutBy = acquirer;
            return this;
        }

        public void Return()
        {
            CheckedOutBy = null;
            // CheckedOutBy is cleared before the token goes back, so a new holder's name set in
            // Acquire is not overwritten afterwards.
            ConnectionToken.Add(1, CancelTokenSource.Token);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            try
            {
                // Makes the connection available to the first Acquire.
                ConnectionToken.Add(1);

                if (ItemData != null)
                {
                    Connection = DbInfo.CreateAndOpenConnection(Context.ProcessId);
                    TraceWriter.WriteActionTrace(TraceEvent.Configuration, Name);
                }

                // A transaction that already exists is kept. When the provider lacks transaction
                // support, Transaction stays null, so OnClose neither commits nor rolls back, yet
                // the begin script is still traced.
                if (UseTransaction && Transaction == null)
                {
                    if (Provider.SupportsTransactions)
                    {
                        // The transaction is begun with the configured IsolationLevel property.
                        Transaction = Provider.BeginTransaction(Connection, Name, IsolationLevel);
                    }

                    TraceWriter.WriteJobTraceSql(TraceEvent.Transform, $"{Name}: Beginning transaction.",
                        Provider.ScriptBeginTransaction());
                }
            }
            catch (CPException cpEx)
            {
                throw new TransferException(cpEx.Message, cpEx);
            }
        }

        protected override void OnClose()
        {
            // Only the first caller proceeds, whether the repeat comes from a normal close or from
            // OnTerminate.
            if (Interlocked.Increment(ref CloseCalled) != 1)
                return;

            try
            {
                if (Connection == null)
                {
                    return;
                }

                base.OnClose();

                if (Transaction != null)
                {
                    // && binds tighter than ||, so the transaction rolls back if Rollback is set,
                    // or if RollbackOnError is on and ErrorCount is above zero. For example,
                    // RollbackOnError true, ErrorCount 0 and Rollback false leads to a commit.
                    if (Rollback || RollbackOnError && ErrorCount > 0)
                    {
                        RollbackTransaction();
                    }
                    else
                    {
                        CommitTransaction();
                    }
                }

                Connection?.Close();
                TraceWriter.WriteActionTrace(TraceEvent.Process, Name);
            }
            catch (CPException cpEx)
            {
                throw new TransferException(cpEx.Message, cpEx);
            }
            finally
            {
                // Runs after an early return or an exception from commit or rollback, so the
                // connection is closed on those paths too.
                if (Connection?.State != ConnectionState.Closed)
                {
                    Connection?.Close();
                }
            }

        }

        private void CommitTransaction()
        {
            try
            {
                if (Transaction == null)
                    return;

                if (Interlocked.Increment(ref _TransactionClosed) != 1)
                    return;

                // The property is cleared before the provider call, so any other path that later
                // checks Transaction finds null.
                var tran = Transaction;
                Transaction = null;

                Provider.CommitTransaction(tran, Name);

                TraceWriter.WriteJobTraceSql(TraceEvent.Transform, $"{Name}: Committing transaction.",
                    Provider.ScriptCommitTransaction());
            }
            catch (DbProviderException dbExp)
            {
                throw new TransferException(dbExp.Message, dbExp);
            }
        }

        private void RollbackTransaction()
        {
            try
            {
                if (Transaction == null)
                    return;

                if (Interlocked.Increment(ref _TransactionClosed) != 1)
                    return;

                var tran = Transaction;
                Transaction = null;

                Provider.RollBackTransaction(tran, Name);

                // Rollbacks are traced at Error severity with the rollback SQL attached. Commits
                // are traced as ordinary SQL traces.
                var traceItem = new TraceItem(TraceEvent.Message)
                {
                    Message = $"{Name}: Rolling back transaction.",
                    AdditionalInfoType = AdditionalInfoType.SqlStatement,
                    SqlStatement = Provider.ScriptRollbackTransaction(),
                    Severity = TraceSeverity.Error
                };
                TraceWriter.Write(traceItem);
            }
            catch (DbProviderException dbExp)
            {
                throw new TransferException(dbExp.Message, dbExp);
            }
        }

        protected override void OnTerminate()
        {
            try
            {
                // Termination calls Close, and CPException from it is rewrapped the same way as
                // during initialization.
                Close();
            }
            catch (CPException cpEx)
            {
                throw new TransferException(cpEx.Message, cpEx);
            }
        }
    }
}
