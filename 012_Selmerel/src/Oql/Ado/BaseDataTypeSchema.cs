/*
 * Builds the DATATYPES schema table. The layout is fixed at five columns: type name, SqlDbType,
 * .NET Type, core type name and whether a length is required. A subclass fills the rows in
 * FillTable.
 */
using System;
using System.Data;

namespace Selmerel.Oql.Ado
{
    public abstract class BaseDataTypeSchema
    {
        /// <summary>
        /// DataTypeName string
        /// </summary>
        protected const string STR_DataTypes = "DataTypes";
        protected const string STR_TypeName = "TypeName";
        protected const string STR_SQL_TYPE = "SQL_TYPE";
        protected const string STR_TYPE = "TYPE";
        protected const string STR_CORE_DB_TYPE = "CORE_DB_TYPE";
        protected const string STR_LENGTH_REQ = "LENGTH_REQUIRED";

        /// <summary>
        /// Subclass contract: add one row per supported type to the already-built table.
        /// </summary>
        protected abstract void FillTable(DataTable table);

        public virtual DataTable GetSchema()
        {
            var table = BuildDataTable();
            FillTable(table);

            return table;
        }

        /// <summary>
        /// Virtual, and a new table on every GetSchema call.
        /// </summary>
        protected virtual DataTable BuildDataTable() => new DataTable(STR_DataTypes)
        {
            Columns =
                {
                    {STR_TypeName, typeof(string)},
                    {STR_SQL_TYPE, typeof(SqlDbType)},
                    {STR_TYPE, typeof(Type)},
                    {STR_CORE_DB_TYPE, typeof(string)},
                    {STR_LENGTH_REQ, typeof(bool) }
                }
        };
    }
}
