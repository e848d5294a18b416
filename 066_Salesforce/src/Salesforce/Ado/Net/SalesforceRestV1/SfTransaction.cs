using System.Data;
using System.Data.Common;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    /// <summary>
    /// Commit and Rollback do nothing, so changes are neither grouped nor undone. The level is
    /// always reported as ReadCommitted.
    /// </summary>
    public class SfTransaction : DbTransaction
    {
        private readonly SfConnection _Connection;

        internal SfTransaction(SfConnection connection)
        {
            _Connection = connection;
        }

        protected override DbConnection DbConnection { get { return _Connection; } }

        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }

        public override void Commit() { }

        public override void Rollback() { }
    }
}
