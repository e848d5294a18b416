/*
 * Adapts the shared Oracle provider base for a driver that supports SQL*Loader, and shapes
 * catalogue lookups around Oracle's upper-case identifiers. Table listing uses a two-slot owner
 * and name filter. Schema rows become table entries, or are dropped when their object type is
 * unknown. Interval columns have their type name and scale rebuilt after the base conversion.
 * Primary keys, and the keys in other tables that refer to this one, are read with dictionary
 * queries on all_constraints and all_cons_columns, with values embedded as quote-doubled literals.
 * Driver errors from the primary-key lookup become DbProviderException with localized text; any
 * exception in the referencing-key query is caught and ignored.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Database
{
	public class DbProviderOracleOdp : OracleDbProviderBase
	{
		public DbProviderOracleOdp(IDbProviderDriver driver) : base(driver) 
		{
			// The provider reports itself as plain Oracle and turns on the SupportsSQlLoader flag
			// for callers that check it.
			_ProviderType = DataProviderType.Oracle;
			SupportsSQlLoader = true;
		}
        public string LicenseCode { get { return "Oracle"; } }
		/// <summary>
		/// Slot 0 filters by owner and slot 1 by table name, and a null slot leaves that part
		/// unfiltered. With a table given, the owner is its schema, or the connecting user when no
		/// schema is set: an empty schema, user 'scott' and table 'emp' give ['SCOTT', 'EMP'].
		/// Without a table, only the database-level schema filters the list.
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

		protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo, IDbConnection connection)
		{
			var column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);
			var sChemaColumnName = "NATIVE_DATA_TYPE";
			// Only INTERVAL types are reworked. The precision in parentheses is cut out of the
			// native type text, so NUMERIC_PRECISION 2 turns 'INTERVAL DAY(2) TO SECOND(6)' into
			// 'INTERVAL DAY TO SECOND(6)'.
			if (!Convert.IsDBNull(row[sChemaColumnName]) && row[sChemaColumnName].ToString().ToUpper().Contains("INTERVAL"))
			{
				var dataType = row[sChemaColumnName].ToString().ToUpper().Replace($"({row["NUMERIC_PRECISION"]})", "");
				column.DbDataTypeName = dataType;

				// The scale is copied first so that SetDataType maps from the rewritten name and
				// scale. FillLength then sets the length from the same row.
				if (!this.IsDBNull(row, NumericScaleColumnName))
					column.DecimalLength = Convert.ToInt32(row[NumericScaleColumnName]);
				SetDataType(column, dbInfo);
				FillLength(row, column);
			}

			return column;

		}

		/// <summary>
		/// Schema rows carry the name in column 0, the owner in 1 and the object type in 2. Any
		/// type other than the four below yields null instead of a TableInfo.
		/// </summary>
		protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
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

		public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			// Unlike the managed provider, table and owner are upper-cased here before being
			// matched against the catalogue. A table without a schema uses the default schema.
			var schema = string.IsNullOrEmpty(table.Schema) ? GetDefaultSchema(dbInfo) : table.Schema;
			var commandText =
				$@"SELECT cols.column_name, cols.position, cons.constraint_name
                FROM all_constraints cons, all_cons_columns cols
                WHERE cols.table_name = '{EscapeLiteral(table.Name.ToUpper())}'
                AND cons.constraint_type = 'P'
                AND cons.constraint_name = cols.constraint_name
                AND cons.owner = '{EscapeLiteral(schema?.ToUpper())}'
                AND cols.owner = '{EscapeLiteral(schema?.ToUpper())}'
                ORDER BY cols.table_name, cols.position";

			// Both driver errors and invalid-operation errors are wrapped in DbProviderException,
			// and the original is kept as the inner exception.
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
		/// Each row is one key column, taken in position order. Columns not found in the model are
		/// skipped, but the constraint name is still recorded from every row.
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

		/// <summary>
		/// Outgoing keys come from the base lookup, and incoming ones are read afterwards. The
		/// second call catches its own exceptions, so only base failures reach these handlers.
		/// </summary>
		protected override void PopulateForeignKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
		{
			try
			{
				base.PopulateForeignKeys(dbInfo, connection, table);
				PopulateReferencingForeignKeys(dbInfo, connection, table);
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

		protected override void PopulateReferencingForeignKeys(DatabaseInfo info, DbConnection connection, Table table)
		{
			try
			{
				// A table without a schema is matched against owner 'DBO' after upper-casing.
				var schema = string.IsNullOrEmpty(table.Schema) ? "dbo" : table.Schema;


				// This finds referential constraints in the same owner whose referenced columns
				// lie in this table, pairing child and parent columns by position. 'unique'
				// removes duplicate rows.
				var commandText =
					$@"
            SELECT unique  a.constraint_name AS CONSTRAINT_NAME, a.table_name AS TABLE_NAME,a.column_name AS COLUMN_NAME,
            c.OWNER as OWNER, b.table_name PARENT_TABLE, b.column_name PARENT_PK
            FROM all_cons_columns a
            JOIN all_constraints c ON a.owner = c.owner AND a.constraint_name = c.constraint_name
            join all_cons_columns b on c.owner = b.owner and c.r_constraint_name = b.constraint_name
            and b.owner = '{EscapeLiteral(schema.ToUpper())}'
            and a.owner = '{EscapeLiteral(schema.ToUpper())}'
            and c.owner = '{EscapeLiteral(schema.ToUpper())}'
            AND a.POSITION = b.POSITION
            WHERE c.constraint_type = 'R'
            AND b.table_name = '{EscapeLiteral(table.Name.ToUpper())}'
            ";

				using (IDbCommand command = CreateCommand(commandText, connection))
				{
					command.CommandTimeout = info.CommandTimeOut;
					using (IDataReader dataReader = ExecuteReader(command))
					{
						ForeignKey fkConstraint = null;
						while (dataReader.Read())
						{
							var fkName = Convert.ToString(dataReader["CONSTRAINT_NAME"]);
							var fkSchema = Convert.ToString(dataReader["OWNER"]);
							var fkTable = Convert.ToString(dataReader["TABLE_NAME"]);
							var pkColumnName = Convert.ToString(dataReader["PARENT_PK"]);
							var fkColumnName = Convert.ToString(dataReader["COLUMN_NAME"]);

							// Rows whose child table has the same name as this table are skipped.
							if (!table.Name.Equals(fkTable))
							{
								// A multi-column key arrives as several rows. The first row
								// creates the ForeignKey, keyed by name and 'owner.table', and
								// later rows look it up and add one column pair each.
								if (!table.ReferencingForeignKeys.Any(o =>
										o.Name == fkName && o.Table.FullName == fkSchema + "." + fkTable))
								{
									fkConstraint = new ForeignKey(new TableInfo(fkTable, fkSchema),
										new TableInfo(table.Name, schema));
									fkConstraint.Name = fkConstraint.ConstraintName = fkName;
									fkConstraint.ParentAlias = fkConstraint.ConstraintName;
									table.ReferencingForeignKeys.Add(fkConstraint);
									if (fkConstraint != null)
									{
										var foreignKeyColumn =
											new ForeignKeyColumn(pkColumnName, fkColumnName);
										fkConstraint.Columns.Add(foreignKeyColumn);
									}
								}
								else
								{
									fkConstraint = table.ReferencingForeignKeys.First(o =>
										o.Name == fkName && o.Table.FullName == fkSchema + "." + fkTable);
									var foreignKeyColumn =
										new ForeignKeyColumn(pkColumnName, fkColumnName);

									fkConstraint.Columns.Add(foreignKeyColumn);
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// A DateTimeOffset is passed on as its UTC DateTime; every other value is returned
		/// unchanged.
		/// </summary>
		public override object ProcessParamValue(object value, DataType dataType = DataType.Unknown)
		{
			if (value is DateTimeOffset)
				return ((DateTimeOffset)value).UtcDateTime;
			else
				return value;
		}
		
		public override string GetParameterMarker(string name)
		{
			return ParameterPrefix + name;
		}

		/// <summary>
		/// Single quotes are doubled so the value can sit inside a SQL string literal. Null stays
		/// null, which interpolation turns into empty text.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value?.Replace("'", "''");
		}
	}
}
