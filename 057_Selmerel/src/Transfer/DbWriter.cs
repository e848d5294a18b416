/*
 * Database writer that spreads records over a pool of write strategies: ParallelWriterCount of
 * them when parallel writes are on, otherwise one. Open builds the pool and uses one strategy to
 * drop/create or truncate the target. It then disables identity generation and indexes on a
 * borrowed connection. OnClose closes the pool and re-enables both, and OnTerminate restores
 * identity generation and rolls back. Write borrows a strategy for each record and returns it,
 * counting records that end with errors.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Database;

namespace Selmerel.Transfer
{
    internal class DbWriter : DbWriterWithConnection, IWriterWithStrategy
    {
        /// <summary>
        /// Created in Open, so it is null before then; most members reach it with null-conditional
        /// calls.
        /// </summary>
        private WriterPool Writers;

        protected DbWriter(DbLayoutBase layout, IFlowRuntimeContext context, IDbConnection connection = null)
            : base(layout, context, connection)
        {
        }

        protected DbWriter(DbLayoutBase layout, IFlowRuntimeContext context, SharedConnection connection)
            : base(layout, context, connection)
        {
        }

        /// <summary>
        /// Builds a strategy for this writer's layout. The layout is passed with an `as DbLayout`
        /// cast, so a layout of any other type arrives as null.
        /// </summary>
        public virtual IDbWriteStrategy BuildDbWriteStrategy()
        {
            return DbWriteStrategyFactory.Create(this, Layout as DbLayout, Context);
        }

        private void CreateWriters()
        {
            Writers = new WriterPool(Name, Context, this,
                Options.UseParallelWrites ? Options.ParallelWriterCount : 1);

            // Pool errors surface as this writer's own unhandled-exception event.
            Writers.UnhandledException += (_, info) => RaiseUnhandledException(info);

            Writers.Initialize();
        }

        /// <summary>
        /// Also counts the error on the connection manager when one exists.
        /// </summary>
        public override void IncrementErrorCount()
        {
            base.IncrementErrorCount();
            ConnectionManager?.IncrementErrorCount();
        }

        /// <summary>
        /// Returns quietly when terminating or when the pool gives no strategy. The strategy goes
        /// back to the pool in finally even if writing throws, and the error count rises once for
        /// each record that has errors afterwards.
        /// </summary>
        protected override void Write(RecordObject obj)
        {
            if (IsTerminating)
            {
                return;
            }

            IDbWriteStrategy writeStrategy = Writers.Acquire();

            if (writeStrategy == null)
            {
                return;
            }

            try
            {
                writeStrategy.Write(obj);
            }
            finally
            {
                Writers?.Release(writeStrategy);

                if (obj.HasErrors)
                {
                    IncrementErrorCount();
                }
            }
        }

        /// <summary>
        /// The target is dropped/created or truncated before identity generation and indexes are
        /// disabled on it. On a TransferException the connection is returned and set to null so
        /// finally does not return it twice; the writer then rolls back, closes and rethrows the
        /// error wrapped. Other exceptions skip the rollback, but finally still releases the
        /// strategy and connection.
        /// </summary>
        public override void Open()
        {
            base.Open();

            CreateWriters();

            IDbConnection connection = null;

            IDbWriteStrategy writeStrategy = null;

            try
            {
                writeStrategy = Writers.Acquire();

                if (writeStrategy != null)
                {
                    writeStrategy.ExecuteDropCreateOrTruncate();
                }

                connection = AcquireConnection();

                DisableIdentityGeneration(connection, ConnectionManager.Transaction);

                DisableIndexes(connection, ConnectionManager.Transaction);

                _IsOpen = true;
            }
            catch (TransferException ex)
            {
                ReturnConnection(connection);

                connection = null;

                RollbackAndClose();
                
                throw new TransferException(ex);
            }
            finally
            {
                if (writeStrategy != null)
                {
                    Writers.Release(writeStrategy);
                }

                if (connection != null)
                {
                    ReturnConnection(connection);
                }
            }
        }

        /// <summary>
        /// The pool is closed first. The writer rolls back if any record failed and the commit
        /// action is commit-at-end-if-no-record-errors, then re-enables identity generation and
        /// indexes. Database errors here are raised as events rather than thrown, and base.OnClose
        /// runs in every case.
        /// </summary>
        protected override void OnClose()
        {
            try
            {
                Writers?.Close();

                if (HasErrors && Options.TransactionCommitAction ==
                    TransactionCommitAction.CommitAtEndIfNoRecordErrors)
                {
                    Rollback();
                }

                _IsOpen = false;

                IDbConnection conn = ConnectionManager.Connection;

                EnableIdentityGeneration(conn, ConnectionManager.Transaction);
                EnableIndexes(conn, ConnectionManager.Transaction);
            }
            catch (DbException ex)
            {
                RaiseUnhandledException(new TransferException(
                    string.Format(Localizable.Messages.DatabaseErrorDuringClose_P0.Text, ex.Message), ex));
            }
            finally
            {
                base.OnClose();
            }
        }

        /// <summary>
        /// Any exception from flushing the pool is raised as an event instead of propagating.
        /// </summary>
        public override void CompleteWriting()
        {
            try
            {
                Writers?.Flush();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        /// <summary>
        /// Errors while restoring identity generation are swallowed, and the rollback in finally
        /// runs whether or not that step fails.
        /// </summary>
        protected override void OnTerminate()
        {
            Writers?.Terminate();

            IDbConnection conn = ConnectionManager.Connection;

            try
            {
                EnableIdentityGeneration(conn, ConnectionManager.Transaction);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                ConnectionManager.RollbackTransaction();
            }

            base.OnTerminate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Writers?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void ProcessHeader()
        {
        }
    }
}
