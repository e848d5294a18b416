/*
 * Builds the TABLES schema table. GetTables creates a two-column layout of schema and table name,
 * and a subclass fills it, typically with AddDataRow, which adds one row per Core Table. The
 * readable, writeable and logical-name constants are not part of the base layout and are only used
 * if a subclass adds those columns.
 */
using Selmerel.Core;
using System.Data;

namespace Selmerel.Oql.Ado
{
    /// <summary>
    /// Base class for schema for terms in a FROM clause.
    /// </summary>
    public abstract class BaseTablesSchema
    {
        protected const string STR_TABLE_NAME = "TABLE_NAME";
        protected const string STR_IS_READABLE = "IS_READABLE";
        protected const string STR_IS_WRITEABLE = "IS_WRITEABLE";
        protected const string STR_SCHEMA = "SCHEMA";
        protected const string STR_LOGICAL_NAME = "LOGICAL_NAME";

        /// <summary>
        /// Subclass contract: add rows matching the restriction values, which may be null.
        /// </summary>
        protected abstract void FillDataTable(BaseConnection connection, string[] restrictionValues, DataTable table);

        public DataTable GetTables(BaseConnection connection, string[] restrictionValues)
        {
            var table = BuildDataTable();
            FillDataTable(connection, restrictionValues, table);

            return table;
        }

        protected virtual DataTable BuildDataTable() => new DataTable("Tables")
        {
            Columns =
                {
                    {STR_SCHEMA, typeof (string)},
                    {STR_TABLE_NAME, typeof (string)}
                }
        };

        /// <summary>
        /// Adds the row before returning it, so extra columns a subclass defined can be set on the
        /// returned live row.
        /// </summary>
        public DataRow AddDataRow(DataTable dataTable, Selmerel.Core.Table table)
        {
            var newRow = dataTable.NewRow();
            newRow[STR_SCHEMA] = table.Schema;
            newRow[STR_TABLE_NAME] = table.Name;

            dataTable.Rows.Add(newRow);

            return newRow;
        }
    }
}
