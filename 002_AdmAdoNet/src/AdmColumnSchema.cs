/*
 * Supplies the column schema for this provider; its fill step leaves the given table unchanged.
 */
using Selmerel.Oql.Ado;
using System.Data;
using Selmerel.Core;

namespace Adm.Ado.Net
{
    public class AdmColumnSchema : BaseColumnSchema
    {
        /// <summary>
        /// The empty body adds no rows or columns to the table it is passed.
        /// </summary>
        protected override void FillDataTable(BaseConnection connection, string tableName, DataTable table)
        {
        }
    }
}
