/*
 * Adapts the ADO.NET command surface to the Dynamics CRM provider. Non-query execution goes to a
 * new DynNonQuery on each call, and reader execution goes to a DynDataReader built from the
 * connection and command text. Parameters and errors use the provider's DynParameter and
 * DynException types.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Oql.Ado;

namespace DynamicsCrm.Ado.Net
{
    public class DynCommand : BaseCommand
    {
        public int ArrayBindCount { get; set; }

        DynConnection DynConnection
        {
            // This is a direct cast, so a connection of another type throws InvalidCastException
            // here, whereas ExecuteDbDataReader uses "as" and passes null on.
            get { return (DynConnection)Connection; }
        }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public DynRowStatus[] ArrayBindStatus { get; } = Array.Empty<DynRowStatus>();

        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            return new DynNonQuery(DynConnection, this).Execute();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The behavior argument is not passed on. The reader gets only the connection and
            // CommandText, with Command set so it can reach this command.
            return new DynDataReader(Connection as DynConnection, CommandText) { Command = this };
        }

        protected override DbException CreateException(string message, Exception inner = null)
        {
            if (inner != null)
                return new DynException(message, inner);
            return new DynException(message);
        }

        readonly DynParameterCollection _ParameterCollection = new DynParameterCollection();
        protected override DbParameterCollection DbParameterCollection
        {
            get { return _ParameterCollection; }
        }

        protected override DbParameter CreateDbParameter()
        {
            return new DynParameter();
        }
    }
}
