/*
 * Transaction object that only records its connection. It reports ReadCommitted isolation, and its
 * Commit and Rollback do nothing, so work sent through the connection is neither grouped nor
 * undone.
 */
using System.Data;
using System.Data.Common;

namespace Selmerel.OData.Ado
{
    public class ODataTransaction : DbTransaction
    {
        private readonly ODataConnection _Connection;

        internal ODataTransaction(ODataConnection connection)
        {
            _Connection = connection;
        }

        protected override DbConnection DbConnection => _Connection;

        public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;

        public override void Commit()
        {
            // No-op since OData doesn't support transactions
        }

        public override void Rollback()
        {
            // No-op since OData doesn't support transactions
        }
    }
}
