/*
 * Configures a Netezza provider on top of the generic ODBC provider, turning on DDL, DML, bulk
 * insert and upsert. It generates one CREATE TABLE script with the primary key inline and an
 * optional DISTRIBUTE ON clause. Type strings are built through DbTypeProcessor, which also writes
 * default type details back into the column. Full column names come out as the bare column name.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class NetezzaDbProvider : OdbcDbProviderGeneric
    {
        public NetezzaDbProvider(IDbProviderDriver driver) : base(driver)
        {
            _ProviderType = DataProviderType.Netezza;
            Name = "Netezza";
            SupportsDdl = true;
            SupportsDml = true;
            SupportsBulkInsert = true;
            SupportsIndexes = false;
            PushdownInfo = new GenericPushdownInfo();
            SupportsUpsert = true;
            SupportsReverseEngineering = false;
            SupportsUpdateWithTempTable = true;
            SupportsLogFilePath = true;
        }
        
        public override int DefaultPort => ConnectInfoMethods.GetDefaultPort(DataProviderType.Netezza);

        public override string LicenseCode => "Netezza";

        /// <summary>
        /// Produces LIMIT n, for example LIMIT 100 for a Limit of 100.
        /// </summary>
        public override string LimitRecords()
        {
            return "LIMIT " + Limit;
        }

        /// <summary>
        /// Only the server is checked; the base checks for a DSN or connection string are not run.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if (string.IsNullOrEmpty(info.Server))
            {
                throw new DbProviderException(Localizable.Messages.ServerMustBeProvided.Text);
            }
        }

        /// <summary>
        /// Ignores schema and table and returns the bare column name.
        /// </summary>
        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
        {
            return columnName;
        }

        /// <summary>
        /// Slot 0 gets info.Database, slot 1 the schema and slot 2 the table name, none of them
        /// uppercased. Without tableInfo only the schema from info is set, so the database slot
        /// stays null. info must be non-null in both branches.
        /// </summary>
        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
        {

            var result = new string[3];
            if (tableInfo != null)
            {
                result[0] = info.Database;

                if (string.IsNullOrEmpty(tableInfo.Schema))
                    result[1] = null;
                else
                    result[1] = tableInfo.Schema;

                if (!string.IsNullOrEmpty(tableInfo.Name))
                {
                    result[2] = tableInfo.Name;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(info.Schema))
                {
                    result[1] = info.Schema;
                }
            }

            return result;
        }

        /// <summary>
        /// Column definitions are joined with a comma and a newline. For a permanent table, the
        /// primary key clause goes inside the parentheses when the table has a key and
        /// generatePrimaryKey is true, and DISTRIBUTE ON follows the closing parenthesis. A
        /// temporary table uses its raw name without BuildTableName and never gets a primary key.
        /// </summary>
        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            StringBuilder sbColumnDef = new StringBuilder();
            foreach (TableColumn column in table.Columns)
            {
                string columnNull = column.AllowsNull ? string.Empty : "NOT NULL"; 
                if (sbColumnDef.Length > 0)
                    sbColumnDef.Append(",\n");

                string columnDef = $"{BuildColumnName(column.Name)} {GetColumnTypeString(column)} {columnNull}";
                sbColumnDef.Append(columnDef);
            }

            if (!isTemp)
            {
                var create = $"CREATE TABLE {BuildTableName(table)} (\n{sbColumnDef}\n";

                if (table.ContainsPrimaryKey & generatePrimaryKey)
                    create += ", " + GetCreatePrimaryKeyScript(table);

                create += ")";
                
                if (table.ContainsDistributionKey)
                    create += " " + CreateDistributionKeyScript(table);

                return new[] {create};
            }
            else
            {
                string scriptTemp = string.Format("CREATE TEMP TABLE {0} \n( {1} )\n",table.Name, sbColumnDef);

                if (table.ContainsDistributionKey)
                    scriptTemp += " " + CreateDistributionKeyScript(table);

                return new[] { scriptTemp };
            }
        }

        /// <summary>
        /// Returns a PRIMARY KEY (a, b) clause for use inside CREATE TABLE, not a standalone
        /// statement. It returns an empty string when there are no key columns.
        /// </summary>
        public override string GetCreatePrimaryKeyScript(Table table)
        {
            if (table.PrimaryKeyColumns.Length == 0)
                return string.Empty;

            var pk = "PRIMARY KEY (";
            for (var i = 0; i < table.PrimaryKeyColumns.Length; i++)
            {
                var pc = table.PrimaryKeyColumns[i];

                if (i > 0)
                    pk += ", ";

                pk += pc.Name;
            }
            pk += ")";

            return pk;
        }

        private string CreateDistributionKeyScript(Table table)
        {
            if (table.DistributionKeyColumns.Length == 0)
                return string.Empty;

            string result = "DISTRIBUTE ON (";
            for (var i = 0; i < table.DistributionKeyColumns.Length; i++)
            {
                var column = table.DistributionKeyColumns[i];

                if (i > 0)
                    result += ", ";

                result += column.Name;
            }
            result += ")";

            return result;
        }

	    /// <summary>
	    /// Mutates the column. When its type name is missing or unknown to DbTypeProcessor, the
	    /// default spec's name replaces it, and a zero Length or DecimalLength takes the spec's
	    /// value. When the scale equals a nonzero length, Length grows by one, so Length 5 with
	    /// DecimalLength 5 yields (6,5). Length and scale are appended only where the type supports
	    /// them and they are positive.
	    /// </summary>
	    public override string GetColumnTypeString(IColumn column)
        {
            if (column.DataType == DataType.Unknown)
                return "Unknown";

            if (string.IsNullOrEmpty(column.DbDataTypeName) || !DbTypeProcessor.Contains(column.DbDataTypeName.ToUpper()))
            {
                var dbSpec = DbTypeProcessor.GetDefaultDbTypeSpec(column);
                column.DbDataTypeName = dbSpec.DatabaseTypeName;

                if (column.Length == 0)
                    column.Length = dbSpec.Length;

                if (column.DecimalLength == 0)
                    column.DecimalLength = dbSpec.DecimalLength;
            }

            if (column.DecimalLength == column.Length && column.Length != 0)
            {
                column.Length++;
            }

            var dbType = DbTypeProcessor[column.DbDataTypeName];
            column.IsLengthAllowed = dbType.IsLengthOrPrecisionSupported;
            column.IsDecimalAllowed = dbType.IsScaleSupported;

            string tn = column.DbDataTypeName.ToUpper();
            if (column.IsLengthAllowed && column.Length > 0)
            {
                tn += $" ({column.Length}";
                if (column.IsDecimalAllowed && column.DecimalLength > 0)
                    tn += $",{column.DecimalLength}";

                tn += ")";
            }

            return tn;
        }

        /// <summary>
        /// Reads the driver's type name column, using TYPENAME when TYPE_NAME is absent.
        /// </summary>
        protected override void AssignDbDataTypeName(DataRow row, TableColumn column)
        {
	        try
	        {
		        var colName = "TYPE_NAME";
		        if (row.Table.Columns.Contains("TYPE_NAME"))
		        {
			        colName = "TYPE_NAME";
		        }
		        else if (row.Table.Columns.Contains("TYPENAME"))
		        {
			        colName = "TYPENAME";
		        }
		        column.DbDataTypeName = Convert.ToString(row[colName]);
	        }
	        catch (ArgumentOutOfRangeException)
	        {
		        // column TYPE_NAME not found => don't initialize DbDataTypeName
	        }
        }
    }
}
