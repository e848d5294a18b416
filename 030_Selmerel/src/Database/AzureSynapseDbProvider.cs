/*
 * Adapts the Azure SQL provider to Azure Synapse. It turns off transactions, DDL transactions,
 * sequences, hints, the repository and forward and reverse engineering, and changes the DDL it
 * generates. Tables get a hash distribution on a chosen column, and primary keys are NOT ENFORCED.
 * Temp tables take a '#' name and get no indexes, and renames use RENAME OBJECT. Indexes read back
 * drop clustered columnstore entries, and default column types get a length when one is required.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Index = Selmerel.Core.Index;

namespace Selmerel.Database
{
    public class AzureSynapseDbProvider : AzureSqlDbProvider
    {
        public AzureSynapseDbProvider(IDbProviderDriver driver)
            : base(driver)
        {
            IsNotReleased = true;
            _ProviderType = DataProviderType.AzureSynapse;
            Name = "Azure Synapse";
            SupportsSequence = false;
            IsPreview = false;
            SupportsDDLTransactions = false;
            SupportsRepository = false;
            SupportsTransactions = false;

            SupportsReverseEngineering = false;
            SupportsForwardEngineering = false;
            PushdownInfo = new AzureSynapsePushdownInfo();
        }

        public override bool SupportsHints => false;

        public override bool SupportsSequenceObjects => false;

        public override string TempTablePrefix => "#";

        public override ISqlCodeGenerator CreateSqlCodeGenerator(SqlBase sql, DatabaseInfo dbInfo = null)
        {
            return new SqlCodeGeneratorSynapse(sql, this, dbInfo);
        }

        public override string GetCreatePrimaryKeyScript(Table table)
        {
            // In Synapse a primary key is accepted only as NOT ENFORCED, so the suffix goes on
            // every key this script creates.
            return base.GetCreatePrimaryKeyScript(table) + " NOT ENFORCED";
        }

        /// <summary>
        /// The clustered text is inserted exactly as passed, after PRIMARY KEY.
        /// </summary>
        protected override string GetAlterTablePrimaryKeyScritpt(Table table, string constriantName, string clustered)
        {
            return $"ALTER TABLE {BuildTableName(table.Schema, table.Name)} ADD CONSTRAINT [{constriantName}] PRIMARY KEY {clustered}";
        }

        public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
        {
            var columnsString = new StringBuilder();
            string distributedColumnName = null;
            var isFirst = true;
            // A key of one column is declared on that column; a key of several columns is added
            // by a separate ALTER TABLE script, as CREATE TABLE takes no table-level key. Temp
            // tables get no key of several columns.
            var inlinePrimaryKey = generatePrimaryKey && table.PrimaryKeyCount == 1;
            foreach (TableColumn col in table.Columns)
            {
                if (isFirst)
                    isFirst = false;
                else
                    columnsString.Append(",\n");

                columnsString.Append(GetCreateColumnScript(col, inlinePrimaryKey));

                // Each column that is non-nullable or part of the key, and not system generated,
                // overwrites the choice, so the last such column is used. E.g. Id (identity key),
                // Code (NOT NULL), Note (nullable) gives HASH(Code). With no such column, no WITH
                // clause is emitted.
                if ((!col.AllowsNull || col.IsPrimaryKey) && !col.IsSystemGenerated)
                {
                    distributedColumnName = col.Name;
                }
            }


            columnsString.Append("\n");
            string sql;
            if (!isTemp)
            {
                sql =
                    $"CREATE TABLE {BuildTableName(table.Schema, table.Name)} \n( {columnsString} )\n {GetDistributionScript(distributedColumnName)}";
                // A key of several columns goes out as a second script, after the CREATE TABLE.
                if (generatePrimaryKey && table.PrimaryKeyCount > 1)
                    return new[] { sql, GetCreatePrimaryKeyScript(table) };
                return new[] { sql };
            }
            else
            {
                // A name that already starts with '#' is kept, so "Stage" and "#Stage" both become
                // "#Stage". Temp tables get no distribution clause.
                var tempTableName = table.Name[0] == '#' ? table.Name : "#" + table.Name;
                sql =
                    $"CREATE TABLE {tempTableName} \n( {columnsString} )\n";
                return new[] { sql };
            }
        }

        string GetDistributionScript(string distributedColName)
        {
            if (distributedColName == null)
            {
                return string.Empty;
            }

            return
                $"WITH \n(\nDISTRIBUTION = HASH({distributedColName})\n)";
        }

        public override string GetCreateIndexScript(Index index)
        {
            // Indexes on '#' temp tables are not created; an empty script is returned instead.
            if (index.TableName[0] == '#') return string.Empty;

            return base.GetCreateIndexScript(index);
        }

        public override string GetRenameTableScript(TableInfo info, string newName)
        {
            // newName is appended as given, with no quoting and no schema.
            return  @"RENAME OBJECT " + FullNameForSP(info.Schema, info.Name) + @" TO " + newName;
        }

        protected override IndexList GetIndexesFromDataTable(DataTable table)
        {
            var indexes = base.GetIndexesFromDataTable(table);

            var indexList = new IndexList();
            // Only indexes that are both clustered and columnstore are removed; other clustered or
            // columnstore indexes stay.
            indexList.AddRange(indexes.Where(value => !(value is { IsClustered: true, IsColumnStore: true })).ToList());

            return indexList;
        }

        public override string GetDropIndexScript(Index index)
        {
            // Key and unique constraints are removed with ALTER TABLE DROP CONSTRAINT; plain
            // indexes are removed with DROP INDEX on the table.
            if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
            {
                return "ALTER TABLE " + BuildTableName(index.TableSchema, index.TableName) + " DROP CONSTRAINT " + BuildTableName(index.Name);
            }

            return $"DROP INDEX {BuildTableName(index.Name)} ON {BuildTableName(index.TableSchema, index.TableName)} ";
        }

        /// <summary>
        /// Calls through the base signature always allow the inline key clause on key columns.
        /// </summary>
        protected override string GetCreateColumnScript(TableColumn column)
        {
            return GetCreateColumnScript(column, true);
        }

        private string GetCreateColumnScript(TableColumn column, bool includePrimaryKey)
        {
            var sql = new StringBuilder();
            sql.Append($"\t{BuildColumnName(column.Name)} {GetColumnTypeString(column)}");

            // A system-generated integer column becomes IDENTITY and gets no NULL or NOT NULL
            // clause.
            if (column is {IsSystemGenerated: true} && column.DataType == DataType.Integer)
            {
                sql.Append(" IDENTITY ");
            }
            else
            {
                sql.Append(!column.AllowsNull ? " NOT NULL" : " NULL");
            }

            if (!string.IsNullOrEmpty(column.DBDefaultValue))
            {
                sql.Append(GetDefaultScript(column.DBDefaultValue, column.DataType));
            }
            else if(includePrimaryKey && column.IsPrimaryKey)
            {
                // The inline key uses the same NOT ENFORCED form that GetCreatePrimaryKeyScript
                // adds to keys of several columns.
                sql.Append(" PRIMARY KEY NONCLUSTERED NOT ENFORCED");
            }

            return sql.ToString();
        }

        /// <summary>
        /// Same layout as the Azure SQL detail text, headed with the Synapse name.
        /// </summary>
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            var details = Localizable.Strings.AzureSynapse;
            if (info.UseCurrentDatabase)
            {
                details += Localizable.Strings.UseCurrentWorkingDatabase;
            }
            else
            {
                if (!includeDatabase)
                {
                    details = details + " " + info.Server + "; ";
                }
                else
                {
                    details += string.Format(Localizable.Strings.P0_DBP1, info.Server, info.Database);
                }

                if (info.UseWindowsAuthentication)
                {
                    details += Localizable.Strings.Trusted;
                }
                else
                {
                    details += string.Format(Localizable.Strings.UserP0, info.User);
                }
            }

            return details;
        }

        public override void VerifyDataType(VerificationContext context, IColumn column)
        {

            // A column with no database type name first gets the default type, so that the base
            // check has a type to verify.
            if (string.IsNullOrEmpty(column.DbDataTypeName))
            {
                SetDefaultDbType(column);
            }

            base.VerifyDataType(context, column);
        }

        public override void SetDefaultDbType(IColumn column)
        {
            base.SetDefaultDbType(column);
            
            // After the base picks the type, a required length that is zero or negative is set to
            // that type's maximum length or precision from DbTypeProcessor.
            if (column is {Length: <= 0} && column.IsLengthRequired)
            {
                column.Length = DbTypeProcessor[column.DbDataTypeName].MaxLengthOrPrecision;
            }
        }
    }
}
