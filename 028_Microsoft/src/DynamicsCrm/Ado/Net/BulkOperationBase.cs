/*
 * Holds the connection and DML statement shared by bulk operations, plus a cancellation flag that
 * only Cancel sets and subclasses check.
 */
using System.Data;
using Selmerel.Localization;
using Selmerel.Oql;

namespace DynamicsCrm.Ado.Net
{
    public abstract class BulkOperationBase
    {
        protected DynConnection Connection;
        protected OqlDml Dml;

        public BulkOperationBase(IDbConnection connection, OqlDml dml)
        {
            Connection = (DynConnection) connection;
            Dml = dml;
        }

        public BulkOperationBase(IDbConnection connection)
        {
            Connection = (DynConnection)connection;
        }

        protected bool IsCancelled { get; private set; }

        /// <summary>
        /// Throws only after Cancel; when beforeStart is false the message adds that the statement
        /// was already sent and may still succeed.
        /// </summary>
        protected void HandleCancellation(bool beforeStart)
        {
            if (!IsCancelled)
                return;

            var reason = Localizable.Messages.CommandWasCancelled.Text;
            if (!beforeStart)
                reason += Localizable.Messages.StatementWasAlreadySentToDynamicsCRMServiceAndMayCompleteSuccessfully.Text;

            throw new DynException(reason);
        }

        public void Cancel()
        {
            IsCancelled = true;
        }

    }
}
