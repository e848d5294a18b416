/*
 * Supplies the SQL Server behaviour that concrete SQL Server providers share: capability flags,
 * GETDATE for the current date, GO as the batch terminator and dbo as the default schema. It
 * builds readable connection summaries, adds SQL Server limits to data type checks, and writes
 * rename scripts through sp_rename with schema-qualified object names. Index metadata is read from
 * the sys catalog views, and every other schema request goes to the base class.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
    [Serializable]
    public abstract class SqlDbProviderBase : SqlDbProviderSuperBase
    {
        #region Constructor
        protected SqlDbProviderBase(IDbProviderDriver driver)
            : base(driver)
        {
            Name = "SQL Server";

            CanRead = true;
            CanWrite = true;
            SupportsBulkInsert = true;
            SupportsSequence = true;
            SupportsDatabaseList = true;
            SupportsWinAuthentication = true;
            CurrentDateSql = "SELECT GETDATE()";
            CurrentDateFunction = "GETDATE()";
            NeedsDatabaseForConnection = false;
            CommandTerminator = "GO";

            SupportsRepository = true;
        }
        #endregion

        #region Provider Overrides
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            // A current-database connection is summarised without server, database or user.
            // Otherwise the summary gives the server, plus the database when includeDatabase is
            // true, followed by the trusted marker or the user name.
            var result = Localizable.Strings.SQLServer;

            if (info.UseCurrentDatabase)
            {
                result += Localizable.Strings.UseCurrentWorkingDatabase;
                return result;
            }

            if (!includeDatabase)
                result = result + " " + info.Server + "; ";
            else
                result += String.Format(Localizable.Strings.P0_DBP1, info.Server, info.Database);

            if (info.UseWindowsAuthentication)
            {
                result += Localizable.Strings.Trusted;
            }
            else
            {
                result += String.Format(Localizable.Strings.UserP0, info.User);
            }
            return result;
        }

        public override void VerifyDataType(VerificationContext context, IColumn column)
        {
            base.VerifyDataType(context, column);

			// Errors are added to the context after the base checks rather than thrown; a Decimal
			// length of 39 or more gives a message whose limit reads 39.
			if (column is not null && column.CoreDbType == CoreDbType.Decimal && column.Length > 38)
            {
                context.Messages.Add(new VerificationError(string.Format(Localizable.Messages.ColumnP0LengthShouldBeLessThanP1ForDBTypeP2.Text, column.Name, 39, column.DbDataTypeName)));
            }

			// Matches only the exact name "DATETIME2"; a length of 8 or more gets a message whose
			// limit reads 8.
			if (column is not null && column.DbDataTypeName == "DATETIME2" && column.Length > 7)
			{
				context.Messages.Add(new VerificationError(string.Format(Localizable.Messages.ColumnP0LengthShouldBeLessThanP1ForDBTypeP2.Text, column.Name, 8, column.DbDataTypeName)));
			}
		}

		public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            // Passes true to the overload inherited from the base class.
            VerifyDatabaseInfo(info, true);
        }

        protected override DataTable GetSchema(IDbConnection connection, string schemaName, string[] restrictions)
        {
            // Only INDEXES is handled here; every other collection uses the base implementation.
            if (schemaName != "INDEXES")
                return base.GetSchema(connection, schemaName, restrictions);

            // Position 2 is the table and position 0 the schema, and quotes are doubled before the
            // values go into the literals. A null restriction becomes an empty literal rather than
            // removing the filter.
            var tableRestriction = restrictions[2]?.Replace("'", "''");
            var schemaRestriction = restrictions[0]?.Replace("'", "''");

            // Yields one row per index column, ordered by index name, index id and key position;
            // descending key columns report 'desc' in the collation column.
            var query = $@"SELECT
                                  s.name schema_name, t.name table_name, i.name index_name, s.name index_schema,
                                  c.name column_name, ic.key_ordinal ordinal, ic.is_included_column isincluded, ic.partition_ordinal, i.is_primary_key primary_key, i.type_desc,
                                  i.is_unique [unique], i.is_unique_constraint isuniqueconstraint, 
                                    (CASE ic.is_descending_key WHEN 0 THEN 'asc' ELSE 'desc' END) collation
                                FROM sys.tables t
                                INNER JOIN sys.schemas s ON t.schema_id = s.schema_id
                                INNER JOIN sys.indexes i ON i.object_id = t.object_id
                                INNER JOIN sys.index_columns ic ON ic.object_id = t.object_id
                                INNER JOIN sys.columns c ON c.object_id = t.object_id
                                  AND ic.column_id = c.column_id AND ic.index_id = i.index_id
                                WHERE t.name = '{tableRestriction}'
                                AND s.name = '{schemaRestriction}'
                                ORDER BY i.name, i.index_id, ic.key_ordinal";

            var result = GetDataTable(query, connection);
            return result;
        }

        public override ICdcProvider CreateCdcProvider(CdcProviderOptions options = null)
        {
            return new SqlServerCdcProvider(options);
        }

        public override string GetColumnTypeString(IColumn column)
        {
            // A DATETIME2 with length 0 is written with an explicit precision of 0; any other
            // length goes through the base formatting.
            if (column.DbDataTypeName.ToUpper() == "DATETIME2" && column.Length == 0)
            {
	            return "DATETIME2(0)";
            }
			
			return base.GetColumnTypeString(column);
        }
        
        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
        {
            var column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);

            return column;
        }

        protected string FullNameForSP(String schema, String name)
        {
            // ("dbo", "Orders") gives "dbo.Orders"; a null or empty schema gives just the name.
            return (string.IsNullOrEmpty(schema) ? string.Empty : schema + ".") + name;
        }
        public override string GetRenameTableScript(TableInfo info, String newName)
        {
            // The old name is schema-qualified and the new name is bare: renaming dbo.Orders to
            // Sales gives sp_rename 'dbo.Orders', 'Sales'.
            return $"sp_rename '{FullNameForSP(info.Schema, info.Name)}', '{newName}'";
        }
        public override string GetRenameColumnScript(TableInfo info, String columnName, String newColumnName)
        {
            // The column is addressed as schema.table.column, and the 'COLUMN' argument tells
            // sp_rename what kind of object it renames.
            return $"sp_rename '{FullNameForSP(info.Schema, info.Name)}.{columnName}', '{newColumnName}', 'COLUMN'";
        }

        public override string GetRenameIndexScript(string schema, string indexName, string newName)
        {
            return $"sp_rename '{FullNameForSP(schema, indexName)}', '{newName}', 'INDEX'";
        }

        public override string GetRenameViewScript(String schema, String name, String newName)
        {
            return $"sp_rename '{FullNameForSP(schema, name)}', '{newName}'";
        }

        public override string GetRenamePrimaryKeyScript(string schema, string name, string newName)
        {
            return $"sp_rename '{FullNameForSP(schema, name)}', '{newName}'";
        }

        public override string GetRenameConstraintScript(string schema, string name, string newName)
        {
            return $"sp_rename '{FullNameForSP(schema, name)}', '{newName}'";
        }
        public override string GetDefaultSchema(DatabaseInfo dbInfo)
        {
            return "dbo";
        }
        public override string GetDBDefaultValue(string defaultValue)
        {
            // A null default stays null instead of being passed to TrimDefaultValue.
            if (defaultValue == null)
                return null;

            return defaultValue.TrimDefaultValue();
        }
        #endregion
    }
}
