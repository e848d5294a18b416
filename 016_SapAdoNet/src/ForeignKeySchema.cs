/*
 * Answers the FOREIGNKEY schema collection for a child table. GetForeignKeySchema rejects a null
 * or empty table name with a localized SapException. Otherwise it returns a new ForeignKeys table
 * with eight string columns and no rows, without using the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Localization;
using SAP.Middleware.Connector;


namespace Sap.Ado.Net {
	internal class ForeignKeySchema {
		public static DataTable GetForeignKeySchema(SapConnection connection, string tableName) {
			if (string.IsNullOrEmpty(tableName)) {
				throw new SapException(
				    Localizable.Messages.ForFOREIGNKEYSchemaCollectionChildTableNameMustBeProvided.Text);
			}
			return BuildDataTable();
		}

		private static string[] GetAllReferencedObjects(IRfcAbapObject result) {
			var mapping = new Dictionary<string, string>();
			var outgoingReferences = new List<string>(mapping.Count); 
			return outgoingReferences.ToArray();
		}

		/// <summary>
		/// Holds the constraint name, the parent and child table schema and name, the paired column
		/// names and a parent alias, all typed as strings.
		/// </summary>
		private static DataTable BuildDataTable() {
			return new DataTable("ForeignKeys") {
				Columns = {
						{"FK_NAME", typeof (string)},
						{"PK_TABLE_SCHEMA", typeof (string)},
						{"PK_TABLE_NAME", typeof (string)},
						{"FK_TABLE_SCHEMA", typeof (string)},
						{"FK_TABLE_NAME", typeof (string)},
						{"PK_COLUMN_NAME", typeof (string)},
						{"FK_COLUMN_NAME", typeof (string)},
						{"PARENT_ALIAS", typeof (string)}
					}
			};
		}

		private static IRfcAbapObject Find(IRfcAbapObject[] referenced, string objectName) {
			return null;
		}

		private static void AddForeignKeyRow(IRfcAbapObject[] referenced, SapConnection connection, string tableName, DataTable dataTable, Field field ) {
		}

		private static string GetKeyField(IRfcAbapObject result) {
			return string.Empty;
		}
	}
}
