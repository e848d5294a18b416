using Selmerel.Core;
using Selmerel.Oql.Ado;
using System.Data;

namespace Adm.Ado.Net
{
    /// <summary>
    /// Retrieves schema info for the Tables provider.
    /// </summary>
    internal sealed class AdmTablesSchema : BaseTablesSchema
    {
        private const string STR_DESCRIPTION = "DESCRIPTION";

        /// <summary>
        /// Fills the table with one row for each meta object of the data model.
        /// </summary>
        /// <param name="connection">Connection to use for the schema info request.</param>
        /// <param name="restrictionValues">Array of restriction values.</param>
        /// <param name="dataTable">The DataTable containing rows to fill in.</param>
        protected override void FillDataTable(BaseConnection connection,
            string[] restrictionValues, DataTable dataTable)
        {
            // Each meta object of the connection's model becomes one table row, named by the
            // object's Name, in the model's order.
            foreach (IMetaObject metaObject in connection.DataModelContext.Model.MetaObjects)
            {
                dataTable.Rows.Add(new object[] {metaObject.Name, string.Empty });
            }
        }

        protected override DataTable BuildDataTable()
        {
            // Each call returns a new, empty table with TABLE_NAME and DESCRIPTION string columns.
            return new DataTable("Tables")
            {
                Columns =
                {
                    { "TABLE_NAME", typeof(string) },
                    {STR_DESCRIPTION, typeof(string) }
                }
            };
        }
    }
}
