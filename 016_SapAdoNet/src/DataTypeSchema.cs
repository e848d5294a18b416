/*
 * Produces a fixed DataTypes table that maps each SapDataType name to an SqlDbType, a .NET type
 * and a CoreDbType name. The table is rebuilt on every GetSchema call and takes no connection.
 */
using System;
using System.Data;
using Sap.Ado.Net.DataTypes;


namespace Sap.Ado.Net {
	public class DataTypeSchema {
		
		public static DataTable GetSchema() {
			var dt = new DataTable("DataTypes");

			dt.Columns.Add("TypeName", typeof (String));
			dt.Columns.Add("SQL_TYPE", typeof(SqlDbType));
			dt.Columns.Add("TYPE", typeof(Type));
			dt.Columns.Add("CORE_DB_TYPE", typeof (String));

			// SHORT, INTEGER and NUMERIC all map to SqlDbType.Int, while carrying Int64 as both
			// their .NET type and their core type.
			dt.Rows.Add(
				new object[] { SapDataType.SHORT.ToString(), SqlDbType.Int, typeof(Int64), Selmerel.Core.CoreDbType.Int64.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.INTEGER.ToString(), SqlDbType.Int, typeof(long), Selmerel.Core.CoreDbType.Int64.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.NUMERIC.ToString(), SqlDbType.Int, typeof(Int64), Selmerel.Core.CoreDbType.Int64.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.CHAR.ToString(), SqlDbType.VarChar, typeof(string), Selmerel.Core.CoreDbType.VarChar.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.DECIMAL.ToString(), SqlDbType.Decimal, typeof(decimal), Selmerel.Core.CoreDbType.Decimal.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.DATE.ToString(), SqlDbType.DateTime, typeof(DateTime), Selmerel.Core.CoreDbType.DateTime.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.TIME.ToString(), SqlDbType.Time, typeof(TimeSpan), Selmerel.Core.CoreDbType.Time.ToString() }
			);
			// BYTE is exposed as VarChar text with a string .NET type rather than as binary.
			dt.Rows.Add(
				new object[] { SapDataType.BYTE.ToString(), SqlDbType.VarChar, typeof(string), Selmerel.Core.CoreDbType.VarChar.ToString() }
			);
			dt.Rows.Add(
				new object[] { SapDataType.FLOAT.ToString(), SqlDbType.Float, typeof(double), Selmerel.Core.CoreDbType.Double.ToString() }
			);
			// DOUBLE pairs SqlDbType.Real and CoreDbType Single with a double .NET type, whereas
			// FLOAT above uses Float and Double.
			dt.Rows.Add(
				new object[] { SapDataType.DOUBLE.ToString(), SqlDbType.Real, typeof(double), Selmerel.Core.CoreDbType.Single.ToString() }
			);

			return dt;
		}
	}
}
