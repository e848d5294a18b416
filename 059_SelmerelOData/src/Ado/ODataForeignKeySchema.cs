/*
 * Fills the foreign-key schema table with rows for every foreign key of every table in the OData
 * connection's metadata; the restrictions are not used to filter.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql.Ado;

namespace Selmerel.OData.Ado
{
    public class ODataForeignKeySchema : BaseForeignKeySchema
    {
        protected override void FillDataTable(BaseConnection connection, string [] restrictions, DataTable dataTable)
        {
            var odataConnection = (ODataConnection) connection;
            
            foreach (var table in odataConnection.GetAllTables())
            {
                foreach (ForeignKey item in table.ForeignKeys)
                {
                    AddForeignKeyRows(dataTable, item);
                }
            }
        }
    }
}
