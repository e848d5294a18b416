/*
 * Oracle provider for the managed ODP.NET driver, with array inserts on and bulk insert off. It
 * builds table entries and columns directly from schema rows, strips any IDENTITY clause from a
 * column's type name and marks such columns as system-generated. Primary and foreign keys are read
 * with dictionary queries whose table and owner literals keep the case stored in the model; only a
 * missing schema falls back to the upper-cased default schema. Each foreign-key row becomes its
 * own ForeignKey in the table's list, and driver errors are rethrown as DbProviderException with
 * localized text.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Database
{
	public class OracleDbProviderOdpManaged : OracleDbProviderBase
	{
		public OracleDbProviderOdpManaged(IDbProviderDriver driver) : base(driver)
		{
			_ProviderType = DataProviderType.OracleODPNetManaged;

			SupportsBulkInsert = false;
			SupportsArrayInsert = true;

		}
		public string LicenseCode { get { return "Oracle"; } }

		/// <summary>
		/// This builds the same two-slot owner and name filter, upper-casing both values and using
		/// the user as owner when the table has no schema.
		/// </summary>
		public override string[] GetTableListRestrictions(DatabaseInfo info, TableInfo tableInfo)
		{

			var restrictionValues = new string[2];
			if (tableInfo != null)
			{
				if (string.IsNullOrEmpty(tableInfo.Schema))
				{
					if (string.IsNullOrEmpty(info.User))
						restrictionValues[0] = null;
					else
						restrictionValues[0] = info.User.ToUpper();
				}
                else
				{
					restrictionValues[0] = tableInfo.Schema.ToUpper();
				}
				if (!string.IsNullOrEmpty(tableInfo.Name))
					restrictionValues[1] = tableInfo.Name.ToUpper();
			}
			else
			{
				if (!string.IsNullOrEmpty(info.Schema))
					restrictionValues[0] = info.Schema.ToUpper();
			}

			return restrictionValues;
		}

		/// <summary>
		/// Column 0 holds the name, 1 the owner and 2 the object type. Any type outside the four
		/// cases below returns null.
		/// </summary>
		protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo,
			IDbConnection connection)
		{
			var schemaName = Convert.ToString(row[1]);
			var tableName = Convert.ToString(row[0]);
			var objectType = Convert.ToString(row[2]);

			var tableInfo = new TableInfo(schemaName, tableName);

			switch (objectType.ToUpper())
			{
				case "USER":
					tableInfo.TableType = TableObjectTypes.Table;
					break;
				case "VIEW":
					tableInfo.TableType = TableObjectTypes.View;
					break;
				case "SYSTEM":
					tableInfo.TableType = TableObjectTypes.SystemTable;
					break;
				case "SYSTEM VIEW":
					tableInfo.TableType = TableObjectTypes.SystemView;
					break;
				default:
					return null;
			}

			return tableInfo;
		}

		/// <summary>
		/// The column is built here without the base conversion, reading name, type, position,
		/// length, scale and nullability straight from the row.
		/// </summary>
		protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo,
			IDbConnection connection)
		{
			var column = new TableColumn();
			column.Name = Convert.ToString(row["COLUMN_NAME"]);
			column.DbDataTypeName = GetDbDataType(row);
			// The text from the character before IDENTITY onward is dropped. 'NUMBER IDENTITY'
			// finds IDENTITY at index 7, so Substring(0, 6) leaves 'NUMBER'.
			if (column.DbDataTypeName.ToUpper().Contains("IDENTITY"))
			{
				column.IsSystemGenerated = true;
				var startIndex = column.DbDataTypeName.ToUpper().IndexOf("IDENTITY", StringComparison.Ordinal);	
				column.DbDataTypeName = column.DbDataTypeName.Substring(0, startIndex - 1).Trim();
			}
			column.Sequence = Convert.ToInt32(row["ORDINAL_POSITION"]);
			column.Length = Convert.ToInt64(row["CHARACTER_MAXIMUM_LENGTH"]);
			if (!Convert.IsDBNull(row["NUMERIC_SCALE"]))
				column.DecimalLength = Convert.ToInt32(row["NUMERIC_SCALE"]);


			// IS_NULLABLE is accepted either as text, where only 'YES' in any case means nullable,
			// or as a boolean.
			if (row["IS_NULLABLE"] is string)
			{
				column.AllowsNull = Convert.ToString(row["IS_NULLABLE"])?.ToUpper() == "YES";
			}
            else
			{
				column.AllowsNull = Convert.ToBoolean(row["IS_NULLABLE"]);
			}
			SetDataType(column, dbInfo);

			return column;
		}

		public override object ProcessParamValue(object value, DataType dataType=DataType.Unknown)
		{
			if (value is DateTimeOffset)
				return ((DateTimeOffset)value).UtcDateTime;
			else
				return value;
		}

		public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			// Table and owner are embedded as literals with quotes doubled, and are matched
			// exactly as stored in the model, without upper-casing. A table without a schema uses
			// the default schema, upper-cased as Oracle stores it.
			var schema = string.IsNullOrEmpty(table.Schema) ? GetDefaultSchema(dbInfo)?.ToUpper() : table.Schema;
			var commandText =
				$@"SELECT cols.column_name, cols.position, cons.constraint_name
                FROM all_constraints cons, all_cons_columns cols
                WHERE cols.table_name = '{EscapeLiteral(table.Name)}'
                AND cons.constraint_type = 'P'
                AND cons.constraint_name = cols.constraint_name
                AND cons.owner = '{EscapeLiteral(schema)}'
                AND cols.owner = '{EscapeLiteral(schema)}'
                ORDER BY cols.table_name, cols.position";

			try
			{
				var provider = dbInfo.GetProvider();

				using (IDbCommand command = provider.CreateCommand(commandText, connection))
				{
					command.CommandTimeout = dbInfo.CommandTimeOut;
					using (IDataReader dataReader = provider.ExecuteReader(command))
					{
						this.GetPrimaryKeysFromDataReader(table, dataReader);
					}
				}
			}
			catch (DbException ex)
			{
				throw new DbProviderException(
					string.Format(
						Selmerel.Localization.Localizable.Messages.ErrorObtainingPrimaryKeyInformation_P0.Text,
						ex.Message), ex);
			}
			catch (InvalidOperationException ex)
			{
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorObtainingPrimaryKeysForTableP0_P1.Text, table.FullName, ex.Message), ex);
			}

		}

		/// <summary>
		/// Each row marks one model column as key with its position. The constraint name is stored
		/// from every row, even when the column is not in the model.
		/// </summary>
		private void GetPrimaryKeysFromDataReader(Table table, IDataReader reader)
		{
			while (reader.Read())
			{
				string columnName = Convert.ToString(reader[0]);
				int ordinalPosition = Convert.ToInt32(reader[1]);

				if (table.Columns.IndexOf(columnName) >= 0)
				{
					table.Columns[columnName].IsPrimaryKey = true;
					table.Columns[columnName].PrimaryKeySequence = ordinalPosition;
				}

				table.PrimaryKeyConstraintName = Convert.ToString(reader[2]);
			}
		}

		protected override void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			// A given schema is used as is, and only the default schema is upper-cased.
			var schema = string.IsNullOrEmpty(table.Schema) ? GetDefaultSchema(dbInfo)?.ToUpper() : table.Schema;
			// The query joins this table's constraint columns (b) to their constraint (a), then to
			// the referenced constraint (c) and its columns (d), pairing columns by position. Any
			// constraint with an r_constraint_name counts as a foreign key.
			var commandText = $@"select a.constraint_name, b.column_name, c.owner,c.table_name parent_table,  d.column_name parent_pk
                from all_constraints a, all_cons_columns b, all_constraints c, all_cons_columns d
                where a.constraint_name = b.constraint_name
                and b.table_name='{EscapeLiteral(table.Name)}'
                and b.owner = '{EscapeLiteral(schema)}'
                and a.r_constraint_name is not null
                and a.r_constraint_name=c.constraint_name
                and c.constraint_name=d.constraint_name
                and a.owner = b.owner
                and a.r_owner = c.owner
                and c.owner = d.owner
                and b.position = d.position";

			var keyList = table.ForeignKeys;
			this.PopulateForeignKeys(dbInfo, connection, table, commandText, keyList);
		}

		/// <summary>
		/// The command text and the target key list come from the caller. Both error kinds are
		/// wrapped with the primary-key message texts.
		/// </summary>
		private void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table, string commandText,
			ForeignKeyList keyList)
		{
			try
			{
				var provider = dbInfo.GetProvider();

				using (IDbCommand command = provider.CreateCommand(commandText, connection))
				{
					command.CommandTimeout = dbInfo.CommandTimeOut;
					using (IDataReader dataReader = provider.ExecuteReader(command))
					{
						this.GetForeignKeysFromDataReader(table, dataReader, keyList);
					}
				}
			}
			catch (DbException ex)
			{
				throw new DbProviderException(
					string.Format(
						Selmerel.Localization.Localizable.Messages.ErrorObtainingPrimaryKeyInformation_P0.Text,
						ex.Message), ex);
			}
			catch (InvalidOperationException ex)
			{
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorObtainingPrimaryKeysForTableP0_P1.Text, table.FullName, ex.Message), ex);
			}

		}

		/// <summary>
		/// Column 2 holds the parent owner and column 3 the parent table. Every row makes a
		/// separate ForeignKey, so a two-column key adds two entries with the same name, each
		/// holding one column pair.
		/// </summary>
		private void GetForeignKeysFromDataReader(Table table, IDataReader reader, ForeignKeyList keyList)
		{
			while (reader.Read())
			{
				var constraintName = Convert.ToString(reader[0]);
				var columnName = Convert.ToString(reader[1]);
				var pkTableName = Convert.ToString(reader[3]);
				var pkSchema = Convert.ToString(reader[2]);
				var pkColumnName = Convert.ToString(reader[4]);

				var primaryTable = new TableInfo(pkTableName, pkSchema);
				var foreignKey = new ForeignKey(table, primaryTable) { Name = constraintName, ConstraintName = constraintName };
				foreignKey.Columns.Add(new ForeignKeyColumn(columnName, pkColumnName));

				keyList.Add(foreignKey);
			}
		}

		/// <summary>
		/// The parameter name is prefixed with the base's ParameterPrefix.
		/// </summary>
		public override string GetParameterMarker(string name)
		{
			return ParameterPrefix + name;
		}

		/// <summary>
		/// Quotes are doubled for literal embedding, and null is returned as null.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value?.Replace("'", "''");
		}
    }
}
