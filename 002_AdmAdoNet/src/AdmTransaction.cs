/*
 * Transaction object for AdmConnection. It keeps its connection and reports ReadCommitted. Commit
 * and Rollback have empty bodies, so nothing is sent to the server.
 */
using System.Data;
using System.Data.Common;

namespace Adm.Ado.Net
{
    public class AdmTransaction : DbTransaction
    {
        private readonly AdmConnection _Connection;

        internal AdmTransaction(AdmConnection connection)
        {
            _Connection = connection;
        }

        protected override DbConnection DbConnection => _Connection;

        public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;

        public override void Commit()
        {
        }

        public override void Rollback()
        {
        }
    }
}
