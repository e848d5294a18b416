using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class DbWriterWithConnection : DbWriterBase, IWriterHasConnectionManager
    {
        protected DbWriterWithConnection(DbLayoutBase layout, IFlowRuntimeContext context, IDbConnection connection = null) : base(layout)
        {
            Context = context;

            ConnectionManager = connection == null ? new DbWriterConnectionManager(layout, context) : new DbWriterConnectionManager(layout, context, connection);
            ConnectionManager.UnhandledException += ConnectionManager_UnhandledException;
        }

        protected DbWriterWithConnection(DbLayoutBase layout, IFlowRuntimeContext context, SharedConnection connection) : base(layout)
        {
            Context = context;

            ConnectionManager = connection == null ? new DbWriterConnectionManager(layout, context) : new DbWriterConnectionManager(layout, context, connection);
            ConnectionManager.UnhandledException += ConnectionManager_UnhandledException;

            // When a DB Writer uses a shared connection from DB Writer group, it doesn't own the connection,
            // therefore it cannot commit or rollback. If the shared connection is configured to Rollback, the writers
            // can't do anything to commit the connection, so they should rollback, however if the action on batch
            // completion is Commit, the writer should commit. 

            if (connection != null)
            {
                Options.TransactionCommitAction = connection.RollbackOnError ?
                    TransactionCommitAction.CommitAtEndIfNoRecordErrors :
                    TransactionCommitAction.CommitAtEnd;
            }
        }
        
        // Connection and Transaction used by this writer
        public DbWriterConnectionManager ConnectionManager { get; }
        
        public override void Open()
        {
            base.Open();
            ConnectionManager.Initialize();
        }

        private void ConnectionManager_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        // Gets a shareable connection from shared connection manager.
        protected IDbConnection AcquireConnection()
        {
            var connection = ConnectionManager.AcquireConnection();
            
            if (connection != null)
                return connection;

            throw new TransferException(Localization.Localizable.Messages.SharedConnectionWasClosed);
        }

        protected void ReturnConnection(IDbConnection connection)
        {
            try
            {
                ConnectionManager.ReleaseConnection(connection);
            }
            catch
            {
                connection.Close();
            }
        }
        
        protected void RollbackAndClose()
        {
            ConnectionManager?.Terminate();
        }

        protected override void OnClose()
        {
            ConnectionManager?.Close();

            base.OnClose();
        }

        protected override void OnTerminate()
        {
            ConnectionManager?.Terminate();
        }

        public override void Commit()
        {
            ConnectionManager.CommitTransaction();
        }

        public override void Rollback()
        {
            ConnectionManager.RollbackTransaction();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ConnectionManager?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
