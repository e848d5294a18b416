using Selmerel.Oql.Ado;
using System;
using System.Data;
using System.Data.Common;

namespace Sap.Ado.Net
{
    /// <summary>
    /// Calls the function named by CommandText on the connection's destination. Parameters are
    /// matched to the function's parameters by name; after the call, output parameters receive
    /// their values and the reader returns one result set per table parameter.
    /// </summary>
    public class SapCommand : BaseCommand
    {
        private readonly SapParameterCollection _Parameters = new SapParameterCollection();

        public SapCommand()
        {
        }

        public SapCommand(string functionName, SapConnection connection)
        {
            CommandText = functionName;
            Connection = connection;
        }

        protected override DbParameterCollection DbParameterCollection => _Parameters;

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter() => new SapParameter();

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var function = Invoke();
            var results = new DataSet();
            foreach (var param in function.TableParams)
            {
                results.Tables.Add(function.GetDataTable(param.Name));
            }

            return results.CreateDataReader();
        }

        private SapBapiFunction Invoke()
        {
            var connection = (SapConnection)Connection;
            var function = SapBapiMetadata.GetFunction(connection.SapDestination, CommandText);

            foreach (DbParameter parameter in _Parameters)
            {
                if (parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.ReturnValue)
                {
                    continue;
                }

                if (parameter.Value is DataTable table)
                {
                    function.SetTable(parameter.ParameterName, table);
                }
                else
                {
                    function.SetValue(parameter.ParameterName, parameter.Value);
                }
            }

            function.Invoke();

            foreach (DbParameter parameter in _Parameters)
            {
                if (parameter.Direction != ParameterDirection.Input)
                {
                    parameter.Value = function.GetValue(parameter.ParameterName);
                }
            }

            return function;
        }

        protected override DbException CreateException(string message, Exception inner = null)
        {
            return inner != null ? new SapException(message, inner) : new SapException(message);
        }
    }
}
