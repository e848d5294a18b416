/*
 * Ties a DbTransaction to an SfConnection, returns that connection as the transaction's
 * connection, and always reports ReadCommitted isolation.
 */
using System.Data;
using System.Data.Common;

namespace Salesforce.Ado.Net
{
    public class SfTransaction : DbTransaction
    {
        private readonly SfConnection _Connection;

        /// <summary>
        /// Internal constructor, so instances can be created only from inside this assembly.
        /// </summary>
        internal SfTransaction(SfConnection connection)
        {
            _Connection = connection;
        }

        protected override DbConnection DbConnection
        {
            get
            {
                return _Connection;
            }
        }

        public override IsolationLevel IsolationLevel
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }

        public override void Commit()
        {
        }

        public override void Rollback()
        {
        }
    }
}
