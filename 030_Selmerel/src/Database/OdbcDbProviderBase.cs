/*
 * Implements a read-only ODBC database provider that reports its capabilities, checks object
 * names, builds SQL text (literals, date constants, create and truncate scripts) and reads schema
 * metadata into column and index objects. Schema field names and restriction positions come from
 * Driver.GetDriverAttributes, so drivers that use different metadata layouts can be read through
 * the same methods. Index and primary key reads both call GetSchema for "INDEXES" with the table
 * name in restriction slot 2. PopulatePrimaryKeys finds columns by name in table.Columns, so the
 * table's columns are read before its keys.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Index = Selmerel.Core.Index;


namespace Selmerel.Database
{
	public class OdbcDbProviderBase : DbProviderBase
	{
		/// <summary>
		/// The 64-character limit is also what IsNameValid checks for every object type, not only
		/// tables.
		/// </summary>
		public override int MaxTableNameLength { get; } = 64;

		public override int MaxColumnNameLength { get; } = 64;

		/// <summary>
		/// Enables reading and disables writing, synchronization, parallel writes and reverse
		/// engineering; a connection does not need a database name, and now() supplies the current
		/// date.
		/// </summary>
		public OdbcDbProviderBase(IDbProviderDriver driver) : base(driver)
		{
			CanRead = true;
			CanWrite = false;
			CurrentDateSql = "SELECT now() ";
			CurrentDateFunction = "now()";
            SupportsSynchronization = false;
            SupportsParallelWrites = false;
            SupportsReverseEngineering = false;
            NeedsDatabaseForConnection = false;
        }
        
        public override int DefaultPort
        {
            get { return 0; }
        }

        public override string GetParameterMarker(string name)
		{
			// The name is ignored because ODBC parameters are positional "?" markers, so
			// parameters must be added in the order they appear in the SQL text.
			return "?";
		}

		protected override void VerifyObjectName(VerificationContext context, string name, string objectType)
		{
			// Invalid names are added to the context's messages instead of throwing, so
			// verification can continue and collect further errors.
			if(!IsNameValid(name))
			{
				string message = String.Format("{0} name <{1}> is invalid. Names must be less than 128 characters and must begin with a letter, digit, '$', '_', or '#'", objectType, name);
				context.Messages.Add(new VerificationError(message, objectType));
			}
		}

		protected override bool IsNameValid(string name)
		{
			// A name must be non-empty, at most MaxTableNameLength (64) characters, and start with
			// a letter, a digit, '_', '$' or '#'; for example "#tmp" passes and "-x" fails, and
			// only the first character is checked.
			const string firstChars = "_$#";
			if(String.IsNullOrEmpty(name))
				return false;
			if(name.Length > MaxTableNameLength)
				return false;
			if((!char.IsLetter(name[0])) && (!char.IsDigit(name[0])) && (firstChars.IndexOf(name[0]) < 0))
				return false;
			return true;
		}

		public override string GetTruncateTableScript(TableInfo tableInfo)
		{
			// Uses DELETE FROM, a plain statement that removes all rows.
			return "DELETE FROM " + BuildTableName(tableInfo);
		}

        protected override string DatabaseCollectionName
        {
            get { return "DATABASES"; }
        }

		protected override string DatabaseColumnName
		{
			get { return "DATABASE_NAME"; }
		}

		protected override string DataTypeColumnName
		{
			get { return "DATA_TYPE"; }
		}

		private const string OdbcObtainSystemGeneratedKeyStatement = "select @@identity";
			
		public override Int64? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction, string table = null, string column = null)
		{
			try
			{
				using (IDbCommand command = CreateCommand(OdbcObtainSystemGeneratedKeyStatement, connection, transaction))
				{
					return Convert.ToInt64(ExecuteScalar(command));
				}
			}
			catch (DbException e)
			{
				// Driver errors are wrapped with a localized prefix followed by the driver's own
				// message.
				throw new DbProviderException(Localizable.Messages.ErrorWhileObtainingSystemDefinedKey.Text + e.Message, e);
			}
			catch (FormatException e)
			{
				// FormatException comes from Convert.ToInt64 when the scalar is a string that is
				// not a number.
				throw new DbProviderException(Localizable.Messages.ErrorWhileConvertingKeyToInt64.Text, e);
			}
		}

        protected override StringCollection FillDatabaseList(DataTable table)
        {
            return null;
        }

										
        /// <summary>
        /// Slots are file path, schema and table name; a null tableInfo returns three nulls, so no
        /// filter is applied, and empty schema or table names also stay null.
        /// </summary>
        public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
        {
            const int
                fileNamePosition = 0,
                schemaNamePosition = 1,
                tableNamePosition = 2;

            string[] restrictions = new string[3];


            if (tableInfo != null)
            {
                restrictions[fileNamePosition] = info.FilePath;
                if (!string.IsNullOrEmpty(tableInfo.Schema))
                {
                    restrictions[schemaNamePosition] = tableInfo.Schema;
                }

                if (!string.IsNullOrEmpty(tableInfo.Name))
                {
                    restrictions[tableNamePosition] = tableInfo.Name;
                }
            }

            return restrictions;
        }


		/// <summary>
		/// Slot positions come from the driver attributes, so drivers that order file, schema and
		/// table differently fill the right entries; unset slots stay null.
		/// </summary>
		public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo dbInfo, TableInfo tableInfo)
		{
			string[] restrictions = new string[3];

			var providerAttributes = Driver.GetDriverAttributes(dbInfo, connection);

			if (!String.IsNullOrEmpty(dbInfo?.FilePath))
			{
				restrictions[providerAttributes.FilePathPositionForRestrictions] = dbInfo.FilePath;
			}

			if (tableInfo != null)
			{
				if (!String.IsNullOrEmpty(tableInfo.Schema))
				{
					restrictions[providerAttributes.SchemaNamePositionForRestrictions] = tableInfo.Schema;
				}

				restrictions[providerAttributes.TableNamePositionForRestrictions] = tableInfo.Name;
			}

			return restrictions;
        }


		/// <summary>
		/// Fills the raw schema fields first and calls SetDataType last, once the type name,
		/// lengths and nullability are on the column.
		/// </summary>
		protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
		{
			TableColumn column = new TableColumn();
			var provider = Driver.GetDriverAttributes(dbInfo, connection);
            column.DbProviderType = dbInfo.DataProvider;

			AssignColumnName(row, column);
			AssignDbDataTypeName(row, column);
			// A COUNTER column is stored as integer and marked system-generated.
			if (column.DbDataTypeName == "COUNTER")
			{
				column.DbDataTypeName = "integer";
				column.IsSystemGenerated = true;
			}

			AssignColumnDecimalLength(row, column, provider);
			AssignColumnAllowsNull(row, column);
			AssignColumnLength(row, column, provider);
			AssignColumnSequence(row, column);

			SetDataType(column, dbInfo);

			return column;
		}

		protected virtual void AssignDbDataTypeName(DataRow row, TableColumn column)
		{
			try
			{
				// Prefers TYPE_NAME and falls back to TYPENAME when only that field exists.
				string fieldName = "TYPE_NAME";
				if (row.Table.Columns.Contains("TYPE_NAME"))
				{
					fieldName = "TYPE_NAME";
				}
				else if (row.Table.Columns.Contains("TYPENAME"))
				{
					fieldName = "TYPENAME";
				}

				column.DbDataTypeName = Convert.ToString(row[fieldName]);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
		}

		protected virtual void AssignColumnName(DataRow row, TableColumn column)
		{
			// Same lookup as the type name: COLUMN_NAME first, COLUMNNAME as fallback.
			string fieldName = "COLUMN_NAME";
			if (row.Table.Columns.Contains("COLUMN_NAME"))
			{
				fieldName = "COLUMN_NAME";
			}
			else if (row.Table.Columns.Contains("COLUMNNAME"))
			{
				fieldName = "COLUMNNAME";
			}
			column.Name = Convert.ToString(row[fieldName]);
		}

		protected virtual void AssignColumnDecimalLength(DataRow row, TableColumn column, OdbcDriverAttributes provider)
		{
			// The field name depends on the driver; DBNull gives 0, and a missing field leaves
			// DecimalLength unchanged.
			string fieldName = provider.DecimalDigitsFieldName;
			if (row.Table.Columns.Contains(fieldName))
			{
				column.DecimalLength = Convert.IsDBNull(row[fieldName]) ? 0 : Convert.ToInt32(row[fieldName]);
			}
		}

		protected virtual void AssignColumnAllowsNull(DataRow row, TableColumn column)
		{
			if (row.Table.Columns.Contains("IS_NULLABLE"))
			{
				// Only the exact text "YES" makes the column nullable, so "yes" or "NO" both give
				// false.
				column.AllowsNull = Convert.ToString(row["IS_NULLABLE"]) == "YES";
			}
		}

		protected virtual void AssignColumnLength(DataRow row, TableColumn column, OdbcDriverAttributes provider)
		{
			// Uses the driver's length field if present, otherwise LENGTH; if neither exists,
			// Length is left unchanged.
			string fieldName = provider.ColumnLengthFieldName;
			if (!row.Table.Columns.Contains(fieldName))
			{
				// Try "LENGTH" as last resort
				fieldName = "LENGTH";
			}
			if (row.Table.Columns.Contains(fieldName))
			{
				column.Length = Convert.IsDBNull(row[fieldName]) ? 0 : Convert.ToInt32(row[fieldName]);
			}
		}


		protected virtual void AssignColumnSequence(DataRow row, TableColumn column)
		{
			if (row.Table.Columns.Contains("ORDINAL_POSITION"))
			{
				// DBNull becomes sequence 0.
				column.Sequence = Convert.IsDBNull(row["ORDINAL_POSITION"]) ? 0 : Convert.ToInt32(row["ORDINAL_POSITION"]);
			}
		}

		public override void PopulatePrimaryKeys(DatabaseInfo info, System.Data.Common.DbConnection connection, Table table)
		{
			// Set indexes restriction to obtain indexes for only current table
			var indexRestrictions = new string[4];
			// Only slot 2 (table name) is set; the other three restrictions stay null and do not
			// filter.
			indexRestrictions[2] = table.Name;

			var indexSchemaTable = GetSchema(connection, "INDEXES", indexRestrictions);
			SetPrimaryKeys(table, indexSchemaTable);
		}

		private void SetPrimaryKeys(Table table, DataTable indexSchemaTable)
		{
			try
			{
				foreach (DataRow dataRow in indexSchemaTable.Rows)
				{
					// Matches the index name case-insensitively through ToUpper, so "PrimaryKey"
					// also counts; each matching row is one key column, and its ORDINAL_POSITION
					// gives the column's place in the key.
					if (Convert.ToString(dataRow["INDEX_NAME"]).ToUpper() == "PRIMARYKEY")
					{
						// this row represents a column in primary key index
						string columnName =  Convert.ToString(dataRow["COLUMN_NAME"]);
						table.Columns[columnName].IsPrimaryKey = true;
                        table.Columns[columnName].PrimaryKeySequence = Convert.ToInt32(dataRow["ORDINAL_POSITION"]);
					}
                    table.PrimaryKeyConstraintName = "PRIMARYKEY";
                }
			}
			catch (Exception e)
			{
				// Any failure while reading rows or marking columns is rethrown as
				// DbProviderException.
				throw new DbProviderException(e.Message, e);
			}
		}

		protected override IndexList GetIndexes(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo)
		{
			var indexRestrictions = new string[4];
			indexRestrictions[2] = tableInfo.Name;

			DataTable schemaTable;
			// The two try blocks keep failures apart: reading the schema reports the table's full
			// name, while building indexes from the rows passes the inner message on.
			try
			{
				schemaTable = GetSchema(connection, "INDEXES", indexRestrictions);
			}
			catch(DbException e)
			{
				throw new DbProviderException(String.Format(Localizable.Messages.ErrorObtainingIndexesForTableP0_P1.Text, tableInfo.FullName, e.Message), e);
			}

		    try
		    {
		        return GetIndexesFromDataTable(schemaTable, tableInfo);
		    }
		    catch (Exception e)
		    {
		        throw new DbProviderException(e.Message, e);
		    }
		}

		private IndexList GetIndexesFromDataTable(DataTable table, TableInfo tableInfo)
		{
			IndexList indexes = new IndexList();
			Index currentIndex = null;
			// A new Index starts whenever INDEX_NAME differs from the previous row, so rows must
			// arrive grouped by index: rows A, A, B give two indexes with two and one columns,
			// while A, B, A give three indexes.
			foreach(DataRow dataRow in table.Rows)
			{
				string indexName = Convert.ToString(dataRow["INDEX_NAME"]);
				if(currentIndex == null)
				{
					currentIndex = new Index {Name = indexName};
					indexes.Add(currentIndex);
				}
				else if(currentIndex.Name != indexName)
				{
					currentIndex = new Index {Name = indexName};
					indexes.Add(currentIndex);
				}

				currentIndex.Schema = string.Empty;
				// NON_UNIQUE equal to 0 means unique; because this is set on every row, the index
				// keeps the value from its last row.
				currentIndex.IsUnique = Convert.ToInt32(dataRow["NON_UNIQUE"]) == 0;
				IndexColumn column = new IndexColumn();
				column.Name = Convert.ToString(dataRow["COLUMN_NAME"]);
				// A column is descending when ASC_OR_DESC exists and is not "A"; without that
				// field, every column counts as ascending.
				column.IsDescending = table.Columns.Contains("ASC_OR_DESC") && Convert.ToString(dataRow["ASC_OR_DESC"]) != "A";
				currentIndex.Columns.Add(column);
				currentIndex.TableSchema = tableInfo.Schema;
				currentIndex.TableName = tableInfo.Name;

            }

			return indexes;
		}


		/// <summary>
		/// Foreign keys are not read; the table is left as it is.
		/// </summary>
		protected override void PopulateForeignKeys(DatabaseInfo info, System.Data.Common.DbConnection connection, Table table)
		{
		}


		public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
		{
            // Defaults to single quotes and yyyy-MM-dd HH:mm:ss; driver attributes can replace the
            // quote character (for example # on both sides) and the format. Invariant culture
            // keeps the separators the same in every locale.
            string qualifier = "'", dateFormat = "yyyy-MM-dd HH:mm:ss";


            if (dbInfo?.OdbcDriverAttributes != null)
            {
                switch (dbInfo.OdbcDriverAttributes.StringQualifierForInsertAndUpdateStatements)
                {
                    case StringQualifierForInsertAndUpdateStatements.SingleQuotes:
                        qualifier = "'";
                        break;
                    case StringQualifierForInsertAndUpdateStatements.DoubleQuotes:
                        qualifier = "\"";
                        break;
                    case StringQualifierForInsertAndUpdateStatements.PoundSign:
                        qualifier = "#";
                        break;
                }

                if (!String.IsNullOrWhiteSpace(dbInfo.OdbcDriverAttributes.DateTimeConstantFormat))
                {
                    dateFormat = dbInfo.OdbcDriverAttributes.DateTimeConstantFormat;
                }
            }

            return qualifier + dateTime.ToString(dateFormat, CultureInfo.InvariantCulture) + qualifier;
		}
        

		public override bool SupportsSequenceObjects { get { return false; }	}

		public override bool SupportsSystemGeneratedKeys { get { return true; } }

		public override string GetDatabaseString(object val, DatabaseInfo dbInfo = null)
		{
			// A null value becomes the SQL keyword null without quotes.
			if (val == null)
				return "null";

			if (val is string)
			{
				// Single quotes are doubled, so it's becomes 'it''s'.
				string str = "'" + ((string)val).Replace("'", "''") + "'";
				return str;
			}

			if (val is DateTime)
			{
				DateTime dateTime = (DateTime)val;
				// Unlike GetDateTimeString, this always uses single quotes and the fixed format,
				// whatever dbInfo holds.
				return "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
			}

			if (val is bool)
			{
				bool bValue = (bool)val;
				if (!bValue) return "FALSE";
				return "TRUE";
			}

			// Numbers and other types are written with their own ToString text and no quotes.
			return val.ToString();
		}


		public override string GetCreatePrimaryKeyScript(Table table)
		{
			string columnList = string.Empty;

			// Build key column list
			foreach (TableColumn column in table.PrimaryKeyColumns)
			{
				if (columnList.Length > 0)
					columnList += ",";
				columnList = columnList + "[" + column.Name + "]";
			}

			if (columnList.Length > 0)
				return $"ALTER TABLE [{table.Name}] ADD CONSTRAINT PRIMARYKEY PRIMARY KEY({columnList})\n";
			else
				return string.Empty;
		}

		public override string[] GetCreateTableScript(Table table, bool isTemp, bool generatePrimaryKey = true)
		{
			StringBuilder columnList = new StringBuilder();

			// Build column list
			foreach (TableColumn column in table.Columns)
			{
				// Nullable columns get an empty suffix, so their line ends in a trailing space.
				string nullable = column.AllowsNull ? string.Empty : "NOT NULL";

				if (columnList.Length > 0)
					columnList.Append(",\n");

				string sColumn = $"{BuildColumnName(column.Name)} {GetColumnTypeString(column)} {nullable}";
				columnList.Append(sColumn);
			}

			string createScript = $"CREATE TABLE {BuildTableName(table)} (\n{columnList}\n)";


			// Returns the primary key as a second script only when the table has a key and
			// generatePrimaryKey is true; otherwise only the CREATE TABLE text is returned.
			if (table.ContainsPrimaryKey & generatePrimaryKey)
			{
				return new[]
				{
					createScript,
					GetCreatePrimaryKeyScript(table)
				};
			}

			return new []{ createScript };
		}
		
		/// <summary>
		/// No rename is supported here; this and the following rename methods all return an empty
		/// script.
		/// </summary>
		public override string GetRenameTableScript(TableInfo info, string newName)
		{
			return string.Empty;
		}

		public override string GetRenameColumnScript(TableInfo info, string columnName, string newColumnName)
		{
			return string.Empty;
		}

		public override string GetRenameIndexScript(string schema, string indexName, string newName)
		{
			return string.Empty;
		}

		public override string GetRenameViewScript(string schema, string name, string newName)
		{
			return string.Empty;
		}

		public override string GetRenamePrimaryKeyScript(string schema, string name, string newName)
		{
			return string.Empty;
		}

		public override string GetRenameConstraintScript(string schema, string name, string newName)
		{
			return string.Empty;
		}
	}
}
