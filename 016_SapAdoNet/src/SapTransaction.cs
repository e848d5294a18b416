/*
 * Tracks a transaction as a single open flag: Commit and Rollback each close it once and throw
 * SapException if it is already closed, and neither contacts SAP in this code. Disposing a
 * transaction that is still open rolls it back.
 */
using System.Data;
using System.Data.Common;
using Selmerel.Localization;

namespace Sap.Ado.Net
{
    public class SapTransaction : DbTransaction
    {
        private readonly SapConnection connection;
        private bool open;

        /// <summary>
        /// Defaults to ReadCommitted; the level is only stored and reported.
        /// </summary>
        public SapTransaction(SapConnection connection) : this(connection, IsolationLevel.ReadCommitted)
        {
        }

        public SapTransaction(SapConnection connection, IsolationLevel isolationLevel)
        {
            this.connection = connection;
            IsolationLevel = isolationLevel;
            open = true;
        }

        protected override DbConnection DbConnection => this.connection;
        public override IsolationLevel IsolationLevel { get; }

        public override void Commit()
        {
            if (!open)
                throw new SapException(Selmerel.Localization.Localizable.Messages.TransactionHasAlreadyBeenCommittedOrIsNotPending.Text);

            open = false;
        }

        public override void Rollback()
        {
            if (!open)
                throw new SapException(Selmerel.Localization.Localizable.Messages.TransactionHasAlreadyBeenCommittedOrIsNotPending.Text);

            open = false;
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose(false), as called from a finalizer, skips the rollback, and so does a
            // transaction that is already closed.
            if (disposing && open && Connection != null)
            {
                Rollback();
            }
        }
    }
}
