/*
 * Adapts the SQL Server-based provider to SQL Server Compact Edition, where schema metadata is
 * read by querying information_schema views. The no-argument GetSchema lists collection names in a
 * fixed order, and each name can then be fetched through the two-argument overload. That overload
 * serves RESTRICTIONS from a table built in code and passes every other name to the three-argument
 * overload with null filters. The three-argument overload turns TABLES, COLUMNS and INDEXES
 * restrictions into WHERE clauses, using the positions declared in the restrictions table, and
 * returns the other collections unfiltered. The provider also supplies Compact-specific rename and
 * truncate scripts and turns off bulk insert, array insert and database listing.
 */
using Selmerel.Localization;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class SqlCeDbProvider : SqlDbProviderSuperBase
    {
        #region Constructor

        public SqlCeDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            Name = "SQL Server Compact Edition";
            _ProviderType = DataProviderType.SqlServerCe;

            // These assignments replace whatever the base constructor set; with no database list,
            // a connection is identified by the Database value alone, which both GetDetail and
            // VerifyDatabaseInfo rely on.
            ForInternalUseOnly = false;
            SupportsDatabaseList = false;
            SupportsBulkInsert = false;
            SupportsArrayInsert = false;
        }

        #endregion

        #region Provider Overrides
        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            // Only Database is checked; a whitespace-only value counts as missing and raises an
            // exception carrying the DatabasePathIsNotProvided message.
            if (string.IsNullOrWhiteSpace(info.Database))
            {
                throw new CPException(Localizable.Messages.DatabasePathIsNotProvided.Text);
            }
        }

        public override string GetRenameTableScript(TableInfo info, String newName)
        {
            // Uses named sp_rename parameters and the bare table name; the schema in info is not
            // included.
            return $"sp_rename @objname = '{info.Name}',  @newname = '{newName}'";
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            // Empties the table with a DELETE of every row rather than TRUNCATE TABLE.
            return "DELETE FROM " + BuildTableName(tableInfo);
        }

        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            return Selmerel.Localization.Localizable.Strings.SqlServerCE + info.Database;
        }

        public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo info, TableInfo tableInfo)
        {
            // Positions 0 to 2 are catalog, schema and table, the order AddTableConditions reads;
            // the null catalog adds no condition.
            return new string[] { null, tableInfo.Schema, tableInfo.Name };
        }

        public override void PopulatePrimaryKeys(DatabaseInfo info, DbConnection connection, Table table)
        {
        }

        #endregion

        #region Protected Methods

        protected override string DataTypeColumnName => "DATA_TYPE";

        protected override DataTable GetSchema(IDbConnection connection)
        {
            // To impose the order for the loader of the schema
            // we assemble all these collections in our own order to a result dataTable.
            var schemaNames = new DataTable();
            schemaNames.Columns.Add("SCHEMA_NAME");
            schemaNames.Rows.Add(new object[] { "TABLES" });
            schemaNames.Rows.Add(new object[] { "COLUMNS" });
            schemaNames.Rows.Add(new object[] { "FOREIGNKEYS" });
            schemaNames.Rows.Add(new object[] { "PRIMARYKEYS" });
            schemaNames.Rows.Add(new object[] { "INDEXES" });
            schemaNames.Rows.Add(new object[] { "RESTRICTIONS" });
            schemaNames.Rows.Add(new object[] { "DATATYPES" });

            return schemaNames;
        }

        protected override DataTable GetSchema(IDbConnection connection, string schemaName)
        {
            // handle the special case
            if(schemaName.ToUpper() == "RESTRICTIONS")
            {
                return BuildRestrictionsTable();
            }

            // Three nulls mean no WHERE clause is added, so the whole view is returned.
            return GetSchema(connection, schemaName, new string[] { null, null, null });
        }

        private DataTable BuildRestrictionsTable()
        {
            // to add restrictions which are needed for our Tables/Columns/Indexes queries
            DataTable restrictions;
            restrictions = new DataTable("SCHEMAS");
            restrictions.Columns.Add("SCHEMA_COLLLECTION", typeof(string));
            restrictions.Columns.Add("RESTRICTION_NAME", typeof(string));
            restrictions.Columns.Add("PARAMETER_NAME", typeof(string));
            // PARAMETER_INDEX is the position in the restrictions array that AddTableConditions
            // reads for that restriction.
            restrictions.Columns.Add("PARAMETER_INDEX", typeof(int));

            restrictions.Rows.Add(new object[] { "DATATYPES", null, null, 0 });
            restrictions.Rows.Add(new object[] { "TABLES", "CatalogName", "CatalogName", 0 });
            restrictions.Rows.Add(new object[] { "TABLES", "SchemaName", "SchemaName", 1 });
            restrictions.Rows.Add(new object[] { "TABLES", "TableName", "TableName", 2 });
            restrictions.Rows.Add(new object[] { "COLUMNS", "CatalogName", "CatalogName", 0 });
            restrictions.Rows.Add(new object[] { "COLUMNS", "SchemaName", "SchemaName", 1 });
            restrictions.Rows.Add(new object[] { "COLUMNS", "TableName", "TableName", 2 });
            restrictions.Rows.Add(new object[] { "INDEXES", "CatalogName", "CatalogName", 0 });
            restrictions.Rows.Add(new object[] { "INDEXES", "SchemaName", "SchemaName", 1 });
            restrictions.Rows.Add(new object[] { "INDEXES", "TableName", "TableName", 2 });
            // With only two values given, PARAMETER_NAME and PARAMETER_INDEX stay null in this
            // row.
            restrictions.Rows.Add(new object[] { "FOREIGNKEYS", 0 });
            return restrictions;
        }

        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            string sqlSchemaCommand;

            // handle each special case which we set the restrictions for
            switch (schemaName)
            {
                case "TABLES":
                    sqlSchemaCommand = BuildTablesQuery(restrictions);
                    break;

                case "COLUMNS":
                    sqlSchemaCommand = BuildColumnQuery(restrictions);
                    break;

                case "INDEXES":
                    sqlSchemaCommand = BuildIndexQuery(restrictions);
                    break;

                case "FOREIGNKEYS":
                    sqlSchemaCommand = "select * from information_schema.referential_constraints";
                    break;

                case "PRIMARYKEYS":
                    sqlSchemaCommand = "select * from information_schema.key_column_usage";
                    break;

                case "DATATYPES":
                    sqlSchemaCommand = "select * from information_schema.provider_types";
                    break;

                case "RESTRICTIONS":
                    // Reached only when a caller uses this overload directly with RESTRICTIONS;
                    // the restrictions argument is ignored.
                    var restrictionsTable = BuildRestrictionsTable();
                    return restrictionsTable;

                default:
                    throw new DbProviderException(string.Format(Localizable.Messages.SchemaTypeP0NotSupported.Text, schemaName));
            }

            var result = GetDataTable(sqlSchemaCommand, connection);

            return result;
        }

        static string BuildTablesQuery(string[] restrictions)
        {
            var sqlSchemaCommand = new StringBuilder("select * from information_schema.tables");

            // add restrictions
            var added = false;
            // The array needs at least three entries, because positions 0, 1 and 2 are always
            // read. For {null, null, "Orders"} the query becomes "select * from
            // information_schema.tables\nWHERE TABLE_NAME = 'Orders'".
            added = AddTableConditions(sqlSchemaCommand, restrictions, ref added);

            return sqlSchemaCommand.ToString();
        }

        /// <summary>
        /// added is passed by reference so that each AddCondition knows whether a WHERE has already
        /// been written; its final value is also returned.
        /// </summary>
        static bool AddTableConditions(StringBuilder sqlSchemaCommand, string[] restrictions, ref bool added)
        {
            AddCondition(sqlSchemaCommand, "TABLE_CATALOG", restrictions[0], ref added);
            AddCondition(sqlSchemaCommand, "TABLE_SCHEMA", restrictions[1], ref added);
            AddCondition(sqlSchemaCommand, "TABLE_NAME", restrictions[2], ref added);

            return added;
        }

        static string BuildColumnQuery(string[] restrictions)
        {
            var sqlSchemaCommand = new StringBuilder("select * from information_schema.columns");
            var added = false;

            // add restrictions
            added = AddTableConditions(sqlSchemaCommand, restrictions, ref added);

            return sqlSchemaCommand.ToString();
        }

        static string BuildIndexQuery(string[] restrictions)
        {
            // Filters on the same TABLE_CATALOG, TABLE_SCHEMA and TABLE_NAME columns as the tables
            // query.
            var sqlSchemaCommand = new StringBuilder("select * from information_schema.indexes");
            var added = false;
            added = AddTableConditions(sqlSchemaCommand, restrictions, ref added);

            return sqlSchemaCommand.ToString();
        }

        /// <summary>
        /// A null or empty value adds nothing. The first condition starts with WHERE and later ones
        /// with AND, and single quotes are doubled, so O'Brien becomes 'O''Brien'.
        /// </summary>
        static void AddCondition(StringBuilder query, string columnName, string restrictionValue, ref bool added)
        {
            // if restriction is supplied, add the condition
            if (!String.IsNullOrEmpty(restrictionValue))
            {
                query.Append(added ? "\nAND " : "\nWHERE ");
                query.Append($"{columnName} = '{restrictionValue.Replace("'", "''")}'");

                added = true;
            }
        }
        #endregion
    }
}
