/*
 * Builds an ADO.NET COLUMNS schema table for one SAP table. GetColumns checks the name, creates
 * the empty eleven-column layout, asks SapTableData for the table's metadata and appends one row
 * per column through AddColumnRow. A failure during the lookup surfaces as SapException.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Sap.Ado.Net {
	using SAP.Middleware.Connector;

	internal class ColumnSchema {

		public static DataTable GetColumns(SapConnection connection, string tableName) {
			if (String.IsNullOrEmpty(tableName)) {
				throw new SapException(Localizable.Messages.TableNameMustBeProvidedForCOLUMNSSchemaCollection.Text);
			}
			var dataTable = BuildColumnDataTable();
			// Errors from the lookup are rewrapped in a SapException with the same message,
			// including a SapException thrown inside the block. The empty-name check sits before
			// this block, so its exception is not wrapped a second time.
			try {
				var table = SapTableData.GetSchema(connection.SapDestination, tableName);
				// An unknown table yields the empty schema table rather than an error.
				if (table == null) {
					return dataTable;
				}
				for (var i = 0; i < table.Columns.Count; i++) {
					AddColumnRow(dataTable, table.Columns[i], i, table.Name);
				}
			}
			catch (Exception ex) {
				throw new SapException(ex.Message, ex);
			}
			return dataTable;
		}

		private static DataTable BuildColumnDataTable() {
			return new DataTable("COLUMNS") {
				Columns = {
					{"TABLE_SCHEMA", typeof (String)},
					{"TABLE_NAME", typeof (String)},
					{"COLUMN_NAME", typeof (String)},
					{"ORDINAL_POSITION", typeof (int)},
					{"NATIVE_DATA_TYPE", typeof (String)},
					{"NUMERIC_PRECISION", typeof (int)},
					{"CHARACTER_MAXIMUM_LENGTH", typeof (int)},
					{"NUMERIC_SCALE", typeof (int)},
					{"COLUMN_DEFAULT", typeof (string)},
					{"IS_NULLABLE", typeof (bool)},
					{"PRIMARY_KEY", typeof (bool)}
				}
			};
		}

		private static void AddColumnRow(DataTable dataTable, TableColumn field, int index, string tableName) {
			var row = dataTable.NewRow();
			row["TABLE_SCHEMA"] = DBNull.Value; // No Database
			row["TABLE_NAME"] = tableName;
			row["COLUMN_NAME"] = field.Name;
			// Positions are zero-based and taken from the loop index, so the third column gets 2.
			row["ORDINAL_POSITION"] = index;
			row["NATIVE_DATA_TYPE"] = field.DbDataTypeName;
			// The same Length value fills both precision and maximum length. COLUMN_DEFAULT is
			// never set here, so it stays DBNull.
			row["NUMERIC_PRECISION"] = field.Length;
			row["CHARACTER_MAXIMUM_LENGTH"] = field.Length;
			row["NUMERIC_SCALE"] = field.DecimalLength;
			row["IS_NULLABLE"] = field.AllowsNull;
			row["PRIMARY_KEY"] = field.IsPrimaryKey;
			dataTable.Rows.Add(row);
		}
	}
}
