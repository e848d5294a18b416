/*
 * Command that can only read: executing a reader wraps the command text in an AdmDataReader, and
 * ExecuteNonQuery always throws. Cancel raises Cancelled, which an attached reader handles by
 * releasing its reader on the server.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql.Ado;
using System;
using System.Data;
using System.Data.Common;

namespace Adm.Ado.Net
{
    public class AdmCommand : BaseCommand
    {
        private readonly AdmParameterCollection _ParameterCollection = new AdmParameterCollection();

        public int ArrayBindCount { get; set; }

        private AdmConnection AdmConnection => (AdmConnection)Connection;

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbParameterCollection DbParameterCollection => _ParameterCollection;

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
            base.Cancel();
            // The event is raised after the base cancel, so a reader that handles it and then
            // calls Read sees the command as cancelled and throws.
            Cancelled?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> Cancelled;

        public override int ExecuteNonQuery()
        {
            throw new NotImplementedException(Messages.SelmerelDataModelSupportsOnlyAQLQueries_DMLOrDDLStatementsAreNotSupported.Text);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Setting Command after construction subscribes the reader to Cancelled, which ties
            // the server reader's lifetime to this command.
            return new AdmDataReader(CommandText, Connection as AdmConnection) {Command = this};
        }

        protected override DbException CreateException(string message, Exception inner = null)
        {
            // The inner exception is attached only when one is given.
            if (inner != null) return new AdmException(message, inner);
            return new AdmException(message);
        }

        protected override DbParameter CreateDbParameter()
        {
            return new AdmParameter();
        }
    }
}
