/*
 * Fills the column schema table from the OData connection's metadata: a blank or whitespace table
 * name covers every table, and any other name covers only that one.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql.Ado;

namespace Selmerel.OData.Ado
{
    public class ODataColumnSchema : BaseColumnSchema
    {
        protected override void FillDataTable(BaseConnection connection, string tableName, DataTable dataTable)
        {
            var odataConnection = (ODataConnection)connection;

            // no column restrictions. 
            ((string.IsNullOrWhiteSpace(tableName) ? odataConnection.GetAllTables() : [odataConnection.GetTable(new TableInfo(tableName))])).ForEach(table => base.FillDataTable(table, dataTable));
        }
    }
}
