/*
 * Implements a generic ODBC provider that reads table lists and column metadata through the
 * driver's schema collections and builds unquoted names and SQL literals. Quoting for table names
 * and full column names, and the string qualifier for literals, come from driver attributes. Those
 * attributes are fetched by opening a connection from the DatabaseInfo whenever one is supplied.
 * PopulateColumnSchema loads the driver's DataTypes collection into _OdbcDataTypes, which
 * AssignDbDataTypeName then uses to turn driver type names into OdbcType names.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Database
{
	using System.Data.Odbc;

	public class OdbcDbProviderGeneric : OdbcDbProviderBase
	{
		public OdbcDbProviderGeneric(IDbProviderDriver driver) : base(driver)
		{
			_ProviderType = DataProviderType.ODBC;
			Name = "Odbc";
			SupportsDdl = false;
			SupportsDml = false;
			SupportsBulkInsert = false;
			SupportsArrayInsert = false;
			SupportsParallelWrites = false;
			SupportsUpsert = true;
			PushdownInfo = new GenericPushdownInfo();
        }

		public virtual string LicenseCode => "ODBC";
        


        /// <summary>
        /// With a raw connection string, braces become spaces, so Driver={X}; reads Driver= X ;.
        /// Otherwise the DSN and user name are shown.
        /// </summary>
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = false)
        {
			if (info.OdbcConnectionInfoType == OdbcConnectionInfoType.ConnectionString)
			{
				return ("ODBC: " + info.ConnectionString).Replace("{", " ").Replace("}", " ");
			}
			else
			{
				// Use the DSN + user name to build it
				return "ODBC: DSN: " + info.OdbcDataSource + " User: " + info.User;
			}
		}

		/// <summary>
		/// Null until PopulateColumnSchema has run on this instance; after that it keeps the last
		/// loaded DataTypes table for later calls.
		/// </summary>
		private DataTable _OdbcDataTypes;

		/// <summary>
		/// Before any DataTypes table is loaded, the base assignment runs. After that, the column
		/// defaults to the Text OdbcType name. The name is replaced by the OdbcType of the first
		/// DataTypes row whose TypeName equals the row's TYPE_NAME or TYPENAME value exactly, case
		/// included, and whose ProviderDbType is not null.
		/// </summary>
		protected override void AssignDbDataTypeName(DataRow row, TableColumn column)
		{
			if (_OdbcDataTypes == null)
			{
				base.AssignDbDataTypeName(row, column);
				return;
			}

			column.DbDataTypeName = EnumProcessor.GetName(typeof(OdbcType), OdbcType.Text);
			string fieldName = "TYPE_NAME";
			if (row.Table.Columns.Contains("TYPE_NAME"))
			{
				fieldName = "TYPE_NAME";
			}
			else if (row.Table.Columns.Contains("TYPENAME"))
			{
				fieldName = "TYPENAME";
			}

			if (_OdbcDataTypes.Columns.Contains("TypeName") && _OdbcDataTypes.Columns.Contains("ProviderDbType"))
			{
				foreach (DataRow dataTypeRow in _OdbcDataTypes.Rows)
				{
					if (dataTypeRow["TypeName"].ToString() == Convert.ToString(row[fieldName]) && dataTypeRow["ProviderDbType"] != DBNull.Value)
					{
						column.DbDataTypeName = EnumProcessor.GetName(typeof(OdbcType), Convert.ToInt32(dataTypeRow["ProviderDbType"]));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Opens its own connection, disposed at the end, and passes null table info to
		/// GetTableListRestrictions so the restrictions are not narrowed to one table. Rows are
		/// kept only when their type is in objectTypes, they are queryable and, if tableInfo is
		/// given, they compare equal to it. Views come from the VIEWS collection when the driver
		/// lists one and are added only if not already present. Driver errors are rethrown with a
		/// table-specific or a list-level message.
		/// </summary>
		protected override TableInfoList GetTableObjects(DatabaseInfo dbInfo, TableInfo tableInfo, TableObjectTypes objectTypes, string schemaName)
		{
			try
			{
				using (IDbConnection connection = dbInfo.CreateAndOpenConnection())
				{
					string[] tableRestrictions = GetTableListRestrictions(dbInfo, null);

					var collections = GetCollections(connection as System.Data.Common.DbConnection);
					DataTable viewTable = null;
					if (collections != null &&  collections.Contains("VIEWS"))
					{
						viewTable = GetSchema(connection, "VIEWS", tableRestrictions);
					}

					// Get all the tables
					DataTable tableSchemaTable = GetSchema(connection, schemaName, tableRestrictions);
					TableInfoList tableInfos = new TableInfoList();

					foreach (DataRow row in tableSchemaTable.Rows)
					{
						TableInfo info = CreateTableInfoFromSchemaRow(row, dbInfo, connection);
						if (info != null)
						{
							// The database name is copied from dbInfo only when the caller asked
							// for a specific table with a database set and the row carried none.
							if (!string.IsNullOrWhiteSpace(tableInfo?.Database) && info.Database == null)
							{
								info.Database = dbInfo.Database;
                            }
                        }

						if (info != null && (info.TableType & objectTypes) != TableObjectTypes.None && info.IsQueryable)
						{
							if (tableInfo == null || info.CompareTo(tableInfo) == 0)
							{
								tableInfos.Add(info);
							}
						}
					}

					if (viewTable != null)
					{
						foreach (DataRow row in viewTable.Rows)
						{
							TableInfo info = CreateTableInfoFromSchemaRow(row, dbInfo, connection);
							if (info != null && (info.TableType & objectTypes) != TableObjectTypes.None && info.IsQueryable)
							{
								if (tableInfo == null || info.CompareTo(tableInfo) == 0)
								{
									if (!tableInfos.Contains(info))
										tableInfos.Add(info);
								}
							}
						}
					}

                    return tableInfos;
				}
			}
			catch (DbException e)
			{
				string message;
				if (tableInfo != null)
					message = string.Format(Localizable.Messages.ErrorReadingInformationForTableP0_P1.Text, tableInfo.FullName, e.Message);
				else
					message = string.Format(Localizable.Messages.ErrorObtainingTableListFromDatabase_P0.Text, e.Message);
				throw new DbProviderException(message, e);
			}
		}

		readonly string ErrorReadingTable = Localizable.Strings.ErrorReadingTableSchema;

		/// <summary>
		/// Accepts the alternative column names TABLENAME, TYPENAME and TABLETYPE that some drivers
		/// return. The schema column name comes from the driver attributes, and the schema stays
		/// empty when that column is missing. Types other than TABLE, VIEW, SYSTEM TABLE and SYSTEM
		/// VIEW, compared case-insensitively, return null so callers skip the row. Any exception is
		/// wrapped with a generic schema-reading message.
		/// </summary>
		protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
		{
			try
			{
				var provider = Driver.GetDriverAttributes(dbInfo, connection);

				string tableName;
				if (row.Table.Columns.Contains("TABLE_NAME"))
				{
					tableName = Convert.ToString(row["TABLE_NAME"]);
				}
				else
				{
					tableName = Convert.ToString(row["TABLENAME"]);
				}

				string schemaName = string.Empty;
				if (row.Table.Columns.Contains(provider.TableSchemaFieldName))
				{
					schemaName = Convert.ToString(row[provider.TableSchemaFieldName]);
				}

				string objectTypeString;

				if (row.Table.Columns.Contains("TABLE_TYPE"))
				{
					objectTypeString = Convert.ToString(row["TABLE_TYPE"]);
				}
				else if (row.Table.Columns.Contains("TYPENAME"))
				{
					objectTypeString = Convert.ToString(row["TYPENAME"]);
				}
				else
				{
					objectTypeString = Convert.ToString(row["TABLETYPE"]);
                }

                TableInfo info = new TableInfo(tableName, schemaName);

                switch (objectTypeString.ToUpper())
				{
					case "TABLE":
						info.TableType = TableObjectTypes.Table;
						break;

					case "VIEW":
						info.TableType = TableObjectTypes.View;
						break;

					case "SYSTEM TABLE":
						info.TableType = TableObjectTypes.SystemTable;
						break;

					case "SYSTEM VIEW":
						info.TableType = TableObjectTypes.SystemView;
						break;

					default:
						return null;
				}

                return info;
			}
			catch (Exception e)
			{
				throw new DbProviderException(ErrorReadingTable, e);
			}
		}

		/// <summary>
		/// The DataTypes collection is loaded before the base population runs so type name mapping
		/// has its lookup table. Both DbException and InvalidOperationException are rewrapped with
		/// the table name.
		/// </summary>
		protected override void PopulateColumnSchema(DatabaseInfo dbInfo, System.Data.Common.DbConnection connection, Table table)
		{
			try
			{
				_OdbcDataTypes = GetSchema(connection, "DataTypes");
				base.PopulateColumnSchema(dbInfo, connection, table);
			}
			catch (DbException e)
			{
				throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.Name, e.Message), e);
			}
			catch (InvalidOperationException e)
			{
				throw new DbProviderException(string.Format(Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.Name, e.Message), e);
			}
		}

		/// <summary>
		/// Columns are sorted by sequence after population, so the table's column order follows
		/// their sequence values.
		/// </summary>
		protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo, bool isView)
		{
			try
			{
				Table table = new Table { Name = tableInfo.Name, Schema = tableInfo.Schema};
				PopulateColumnSchema(dbInfo, connection as System.Data.Common.DbConnection, table);
				table.Columns.SortOnSequence();

				return table;
			}
			catch (DbException e)
			{
				throw new DbProviderException(string.Format(Localizable.Messages.ErrorReadingDatabaseSchemaForTableP0_P1.Text, tableInfo, e.Message), e);
			}
		}

		public override void VerifyDatabaseInfo(DatabaseInfo info)
		{
			if((String.IsNullOrEmpty(info.OdbcDataSource)) && (String.IsNullOrEmpty(info.ConnectionString)))
				throw new DbProviderException(Localizable.Messages.EitherDSNOrConnectionStringMustBeProvided.Text);
		}

		/// <summary>
		/// Falls back from the stored type name to the CoreDbType name when that is nonzero, then
		/// to the DataType name.
		/// </summary>
		public override string GetColumnTypeString(IColumn column)
		{
			if (!String.IsNullOrEmpty(column.DbDataTypeName))
				return column.DbDataTypeName;

			if (column.CoreDbType != 0) return column.CoreDbType.ToString();

			return column.DataType.ToString();
		}

		/// <summary>
		/// Names are emitted as given, without quoting; null becomes empty text.
		/// </summary>
		public override string BuildColumnName(string columnName)
		{
			return columnName	?? "";
		}


		public override string BuildColumnName(string tableName, string columnName)
		{
			return string.IsNullOrWhiteSpace(tableName)	? columnName ?? ""	: tableName + "." + columnName;
		}

		public override string BuildTableName(string tableName)
		{
			return tableName	?? "";
		}


		public override string BuildTableName(string schema, string tableName)
		{
			return string.IsNullOrEmpty(schema)	? tableName ?? ""	: schema + "." + tableName;
		}


		public override string BuildTableName(TableInfo info)
		{
			return BuildTableName(info.Schema, info.Name);
		}

		/// <summary>
		/// This two-argument overload is the one that applies the driver's quoting style.
		/// </summary>
		public override string BuildTableName(TableInfo info, DatabaseInfo dbInfo)
		{
			return BuildTableNameWithNoLock(info, dbInfo);
		}

		public override string BuildTableNameWithNoLock(string tableName)
		{
			return BuildTableName(tableName);
		}


		public override string BuildTableNameWithNoLock(string schema, string tableName)
		{
			return BuildTableName(schema, tableName);
		}


		public override string BuildTableNameWithNoLock(TableInfo info)
		{
			return BuildTableName(info);
		}

		/// <summary>
		/// With no dbInfo the treatment stays None, giving schema.name or just name. Otherwise a
		/// connection is opened and disposed only to read the driver's TableNameTreatment: square
		/// brackets give [S].[T] and double quotes give "S"."T". Any other treatment returns empty
		/// text.
		/// </summary>
		public override string BuildTableNameWithNoLock(TableInfo tableInfo, DatabaseInfo dbInfo)
		{
			if (tableInfo == null)
				return string.Empty;

			TableNameTreatment tableNameTreatment = TableNameTreatment.None;
			if (dbInfo != null)
			{
				using (IDbConnection connection = dbInfo.CreateAndOpenConnection())
				{
					var providerAttributes = Driver.GetDriverAttributes(dbInfo, connection);
					tableNameTreatment = providerAttributes.TableNameTreatment;
				}
            }

            switch (tableNameTreatment)
			{
				case TableNameTreatment.SquareBrackets:
					if (String.IsNullOrEmpty(tableInfo.Schema))
						return "[" + tableInfo.Name + "]";
					else
						return $"[{tableInfo.Schema}].[{tableInfo.Name}]";

				case TableNameTreatment.DoubleQuotes:
					if (String.IsNullOrEmpty(tableInfo.Schema))
						return "\"" + tableInfo.Name + "\"";
					else
						return $"\"{tableInfo.Schema}\".\"{tableInfo.Name}\"";

				case TableNameTreatment.None:
					if (String.IsNullOrEmpty(tableInfo.Schema))
						return tableInfo.Name ?? "";
					else
						return tableInfo.Schema + "." + tableInfo.Name;
			}

            return string.Empty;
        }


		public override string BuildFullColumnName(string schema, string tableName, string columnName)
		{
			if (string.IsNullOrEmpty(schema))
				return tableName + "." + columnName;
			else
				return $"[{schema}.{tableName}.{columnName}]";
		}


		/// <summary>
		/// Quoting follows the driver's TableNameTreatment the same way as
		/// BuildTableNameWithNoLock, opening a connection when dbInfo is given. Without a schema,
		/// the bracket form gives [T].[C] and the plain form T.C.
		/// </summary>
		public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
		{
			TableNameTreatment tableNameTreatment = TableNameTreatment.None;
			if (dbInfo != null)
			{
				using (IDbConnection connection = dbInfo.CreateAndOpenConnection())
				{
					var providerAttributes = Driver.GetDriverAttributes(dbInfo, connection);
					tableNameTreatment = providerAttributes.TableNameTreatment;
				}
			}

            switch (tableNameTreatment)
			{
				case TableNameTreatment.SquareBrackets:
					if (String.IsNullOrEmpty(schema))
						return $"[{tableName}].[{columnName}]";
					else
						return $"[{schema}].[{tableName}].[{columnName}]";

				case TableNameTreatment.DoubleQuotes:
					if (String.IsNullOrEmpty(schema))
						return "\"" + columnName + "\"";
					else
						return $"\"{schema}\".\"{tableName}\".\"{columnName}\"";

				case TableNameTreatment.None:
					if (String.IsNullOrEmpty(schema))
						return tableName + "." + columnName;
					else
						return $"{schema}.{tableName}.{columnName}";
			}

            return string.Empty;
        }

		/// <summary>
		/// Turns a value into an SQL literal. Strings are wrapped in the driver's qualifier with
		/// that qualifier doubled inside, so O'Neil becomes 'O''Neil' by default. DateTime goes
		/// through GetDateTimeString and bool becomes TRUE or FALSE. Anything else uses its
		/// ToString, and null becomes the keyword null.
		/// </summary>
		public override string GetDatabaseString(object val, DatabaseInfo dbInfo = null)
		{
			if (val == null)
				return "null";

			StringQualifierForInsertAndUpdateStatements stringQualifier = StringQualifierForInsertAndUpdateStatements.SingleQuotes;
			if (dbInfo != null)
			{
				using (IDbConnection connection = dbInfo.CreateAndOpenConnection())
				{
					var providerAttributes = Driver.GetDriverAttributes(dbInfo, connection);
					stringQualifier = providerAttributes.StringQualifierForInsertAndUpdateStatements;
				}
			}
			if (val is string)
			{
				if (stringQualifier == StringQualifierForInsertAndUpdateStatements.SingleQuotes)
				{
					string str = "'" + ((string)val).Replace("'", "''") + "'";
					return str;
				}
				else
				{
					string str = "\"" + ((string) val).Replace("\"", "\"\"") + "\"";
					return str;
				}
			}

			if (val is DateTime)
			{
				DateTime dateTime = (DateTime) val;
				return GetDateTimeString(dateTime, dbInfo);
			}
				

			if (val is bool)
			{
				bool bValue = (bool)val;
				if (!bValue) return "FALSE";
				return "TRUE";
			}

			return val.ToString();
		}
	}
}
