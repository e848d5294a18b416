/*
 * Returns a fixed DataTypes table, built fresh on each call, with one row per supported BigQuery
 * type name. Each row pairs the type with a SqlDbType, a .NET type, a CoreDbType name and whether
 * a length may be given. Twelve of the seventeen fieldType names have rows; STRUCT, GEOGRAPHY,
 * INTERVAL, ARRAY and RECORD have none.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using static BigQuery.Ado.Net.BqHelper;

namespace BigQuery.Ado.Net
{
    public class DataTypesSchema
    {
        public static DataTable GetSchema()
        {
            DataTable dataTable = new DataTable("DataTypes");

            dataTable.Columns.Add("TypeName", typeof(string));
            dataTable.Columns.Add("SQL_TYPE", typeof(SqlDbType));
            dataTable.Columns.Add("TYPE", typeof(Type));
            dataTable.Columns.Add("CORE_DB_TYPE", typeof(string));
            // Only the BYTES and STRING rows set LENGTH_ALLOWED to true.
            dataTable.Columns.Add("LENGTH_ALLOWED", typeof(bool));

            dataTable.Rows.Add(fieldType.TIME.ToString(), SqlDbType.Time, typeof(TimeSpan),CoreDbType.Time.ToString(), false);
            // BYTES reports string as its .NET type, even though its SqlDbType is VarBinary.
            dataTable.Rows.Add(fieldType.BYTES.ToString(), SqlDbType.VarBinary, typeof(string),CoreDbType.ByteArray.ToString(), true);
            dataTable.Rows.Add(fieldType.BOOLEAN.ToString(), SqlDbType.Bit, typeof(bool), CoreDbType.Boolean.ToString(), false);
            dataTable.Rows.Add(fieldType.DATE.ToString(), SqlDbType.Date, typeof(DateTime), CoreDbType.Date.ToString(), false);
            dataTable.Rows.Add(fieldType.DATETIME.ToString(), SqlDbType.DateTime, typeof(DateTime), CoreDbType.DateTime.ToString(), false);
            // FLOAT and NUMERIC both report CoreDbType Numeric, which SetBqDbType maps to Float64,
            // while BIGNUMERIC reports Decimal.
            dataTable.Rows.Add(fieldType.FLOAT.ToString(), SqlDbType.Float, typeof(float), CoreDbType.Numeric.ToString(), false);
            // INTEGER reports a .NET long but SqlDbType Int and CoreDbType Int32.
            dataTable.Rows.Add(fieldType.INTEGER.ToString(), SqlDbType.Int, typeof(long), CoreDbType.Int32.ToString(), false);
            dataTable.Rows.Add(fieldType.STRING.ToString(), SqlDbType.Text, typeof(string), CoreDbType.NVarChar.ToString(), true);
            dataTable.Rows.Add(fieldType.NUMERIC.ToString(), SqlDbType.Decimal, typeof(decimal), CoreDbType.Numeric.ToString(), false);
            // TIMESTAMP shares SqlDbType.DateTime with DATETIME, so only CORE_DB_TYPE tells them
            // apart.
            dataTable.Rows.Add(fieldType.TIMESTAMP.ToString(), SqlDbType.DateTime, typeof(DateTime), CoreDbType.Timestamp.ToString(), false);
            dataTable.Rows.Add(fieldType.BIGNUMERIC.ToString(), SqlDbType.Decimal, typeof(decimal), CoreDbType.Decimal.ToString(), false);
            // JSON copies STRING's mappings but does not allow a length.
            dataTable.Rows.Add(fieldType.JSON.ToString(), SqlDbType.Text, typeof(string), CoreDbType.NVarChar.ToString(), false);
            
            return dataTable;
        }
    }
}
