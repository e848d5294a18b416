/*
 * Supplies database connections and transaction control to writers. In single mode everything goes
 * through one SharedConnection. In parallel mode a blocking pool of separately opened connections
 * is used, which writers take and give back. Only the first constructor opens its own connection
 * and marks it owned, so only then does initialization open the shared connection and closing end
 * its transaction. The pool and its cancellation source are created during initialization, so
 * initialization must come before acquiring in parallel mode. Errors from the shared connection
 * are forwarded as this processor's unhandled exceptions.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class DbWriterConnectionManager : ProcessorBase, IConnectionProvider
    {
        /// <summary>
        /// True only when this manager created the connection; it decides whether OnInitialize and
        /// CloseAll act on SharedConnection.
        /// </summary>
        private readonly bool OwnsConnection;
        private readonly object _Locker = new object();
        /// <summary>
        /// Guard counter for RollbackTransaction: only the call that raises it to 1 goes on, and
        /// later calls return at once.
        /// </summary>
        private long _TransactionClosed;
        private CancellationTokenSource Cancellation;
        private BlockingCollection<IDbConnection> ConnectionPool;
        public DbWriterConnectionManager(DbLayoutBase layout, IFlowRuntimeContext context)
        {
            Layout = layout;
            Context = context;
            var connection = layout.WriterOptions.DbInfo.CreateAndOpenConnection(Context.ProcessId);
            SharedConnection = new SharedConnection(Options, layout.Name, connection, context);
            SharedConnection.UnhandledException += SharedConnection_UnhandledException;
            OwnsConnection = true;
        }

        public DbWriterConnectionManager(DbLayoutBase layout, IFlowRuntimeContext context, IDbConnection connection)
        {
            Layout = layout;
            Context = context;
            SharedConnection = new SharedConnection(Options, Layout.Name, connection, context);
            SharedConnection.UnhandledException += SharedConnection_UnhandledException;
            SharedConnection.Initialize();
            OwnsConnection = false;
        }

        /// <summary>
        /// An existing SharedConnection is neither initialized nor subscribed to here; its owner
        /// handles both.
        /// </summary>
        public DbWriterConnectionManager(DbLayoutBase layout, IFlowRuntimeContext context, SharedConnection connection)
        {
            Layout = layout;
            Context = context;
            SharedConnection = connection;
            OwnsConnection = false;
        }

        private DbLayoutBase Layout { get; }
        private DbWriterOptionsBase Options => Layout.WriterOptions;
        private IDbProvider Provider => Options.DbInfo.GetProvider();

        internal SharedConnection SharedConnection { get; set; }
        public IDbConnection Connection => SharedConnection?.Connection;
        /// <summary>
        /// For example, with provider support, the option on and ParallelWriterCount 4, a pool of
        /// four connections is used; a count of 1 falls back to the single shared connection.
        /// </summary>
        private bool HasParallelWrites => Provider.SupportsParallelWrites && Options.UseParallelWrites && Options.ParallelWriterCount > 1;
        public IDbTransaction Transaction => SharedConnection?.Transaction;

        public IDbConnection AcquireConnection()
        {
            if (!HasParallelWrites)
            {
                return AcquireConnectionSingle();
            }

            try
            {
                // Blocks until a pooled connection is free; if the context token is cancelled, the
                // shared connection is handed out instead.
                var connection = ConnectionPool.Take(Cancellation.Token);
                return connection;
            }
            catch (OperationCanceledException)
            {
                return AcquireConnectionSingle();
            }
        }

        public void ReleaseConnection(IDbConnection connection)
        {
            if (!HasParallelWrites)
            {
                ReleaseConnectionSingle(connection);
                return;
            }

            try
            {
                // Once cancelled, a returned connection is closed instead of going back to the
                // pool.
                ConnectionPool.Add(connection, Cancellation.Token);
            }
            catch (OperationCanceledException)
            {
                //do not add to pool, close the connection
                Provider.CloseConnection(connection);
            }
        }

        private void SharedConnection_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (OwnsConnection)
            {
                SharedConnection.Initialize();
            }

            if (HasParallelWrites)
                CreatePool();
        }

        private IDbConnection AcquireConnectionSingle()
        {
            var connection = SharedConnection.Acquire(Layout.Name);

            // A null result from Acquire means no connection could be obtained, which is reported
            // as a transfer error.
            if (connection == null)
                throw new TransferException(Localization.Localizable.Messages.CouldNotAcquireConnection);
            
            // NOTE: Do not call Release() or else the writer will remain blocked here forever after it finished writing.
            // Because the writer is initialized only once at the beginning and completes only at the end.
            return connection.Connection;
        }

        public void IncrementErrorCount()
        {
            SharedConnection?.IncrementErrorCount(1);
        }

        private void ReleaseConnectionSingle(IDbConnection connection)
        {
            // The argument is ignored; the single shared connection is returned however it was
            // passed in.
            SharedConnection.Return();
            //SharedConnection release will take care of opening/closing
        }

        private void CreatePool()
        {
            lock (_Locker)
            {
                // The lock and null check make sure the pool is built only once, even if
                // initialization runs more than once.
                if (ConnectionPool != null) return;

                Cancellation = Context.CancellationTokenSource;

                var pool = new BlockingCollection<IDbConnection>();

                for (var i = 0; i < Options.ParallelWriterCount; i++)
                {
                    // Each pooled connection is opened right away, so ParallelWriterCount
                    // connections exist from initialization on.
                    var connection = Options.DbInfo.CreateAndOpenConnection(Context.ProcessId);
                    pool.Add(connection, Cancellation.Token);
                }

                ConnectionPool = pool;
            }
        }

        public void CommitTransaction()
        {
            SharedConnection?.Close();
        }

        public void RollbackTransaction()
        {
            if (Interlocked.Increment(ref _TransactionClosed) != 1)
                return;

            SharedConnection.Rollback = true;
            SharedConnection?.Close();
        }

        public void CloseAll(bool terminating)
        {
            if (OwnsConnection)
            {
                // Connections owned by someone else are left for their owner; an owned one is
                // closed with rollback only when terminating.
                SharedConnection.Rollback = terminating;
                SharedConnection?.Close();
            }

            if (ConnectionPool != null)
                foreach (var connection in ConnectionPool.Where(connection => connection != null))
                {
                    Provider.CloseConnection(connection);
                }
        }

        protected override void OnClose()
        {
            // On a normal close the base close runs first; OnTerminate closes the connections
            // before the base terminate.
            base.OnClose();
            CloseAll(terminating: false);
        }

        protected override void OnTerminate()
        {
            CloseAll(terminating: true);
            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing goes through Close, so OnClose and CloseAll release the connections
                // before the base dispose.
                base.Close();
            }
            base.Dispose(disposing);
        }
    }
}
