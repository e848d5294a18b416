using System.Data;
using Selmerel.Core;
using Selmerel.Oql.Ado;

namespace DynamicsCrm.Ado.Net
{
    /// <summary>
    /// Lists the columns of one entity from the metadata the connection has loaded.
    /// </summary>
    internal sealed class DynColumnSchema : BaseColumnSchema
    {
        protected override void FillDataTable(BaseConnection connection, string tableName, DataTable table)
        {
            FillDataTable(((DynConnection)connection).GetTable(new TableInfo { Name = tableName }), table);
        }
    }
}
