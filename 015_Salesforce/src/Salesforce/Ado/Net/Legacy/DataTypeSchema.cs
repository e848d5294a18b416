/*
 * Returns a fixed mapping from each listed Salesforce field type to a SqlDbType, a CLR type and a
 * CoreDbType name, built as a new DataTable on every call. Rows are keyed by the fieldType enum
 * name, which matches the NATIVE_DATA_TYPE text produced for the columns schema, so a column's
 * native type can be looked up here. A field type with no row below has no mapping in this table.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Salesforce.WebReference;

namespace Salesforce.Ado.Net.Legacy
{
    public class DataTypeSchema
    {
        public static DataTable GetSchema()
        {
            var dataTable = new DataTable("DataTypes");
            dataTable.Columns.Add("TypeName", typeof(string));
            // This column holds SqlDbType enum values, while CORE_DB_TYPE holds CoreDbType names
            // converted to strings.
            dataTable.Columns.Add("SQL_TYPE", typeof(SqlDbType));
            dataTable.Columns.Add("TYPE", typeof(Type));
            dataTable.Columns.Add("CORE_DB_TYPE", typeof(string));

            // Row values are positional in the column order declared above: type name, SQL type,
            // CLR type, then core type name.
            dataTable.Rows.Add(fieldType.anyType.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.address.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.base64.ToString(), SqlDbType.Text, typeof(string), CoreDbType.Text.ToString());
            dataTable.Rows.Add(fieldType.boolean.ToString(), SqlDbType.Bit, typeof(bool), CoreDbType.Boolean.ToString());
            dataTable.Rows.Add(fieldType.currency.ToString(), SqlDbType.Money, typeof(double), CoreDbType.Money.ToString());
            dataTable.Rows.Add(fieldType.date.ToString(), SqlDbType.Date, typeof(DateTime), CoreDbType.Date.ToString());
            dataTable.Rows.Add(fieldType.datetime.ToString(), SqlDbType.DateTime, typeof(DateTime), CoreDbType.DateTime.ToString());
            // double and percent both use SqlDbType.Real and a double CLR type, but they map to
            // different core types: Decimal and Float.
            dataTable.Rows.Add(fieldType.@double.ToString(), SqlDbType.Real, typeof(double), CoreDbType.Decimal.ToString());
            dataTable.Rows.Add(fieldType.email.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.id.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            // For int, the CLR type is long while the core type is Int32; each column is set on
            // its own, so their widths need not agree.
            dataTable.Rows.Add(fieldType.@int.ToString(), SqlDbType.Int, typeof(long), CoreDbType.Int32.ToString());
            dataTable.Rows.Add(fieldType.percent.ToString(), SqlDbType.Real, typeof(double), CoreDbType.Float.ToString());
            dataTable.Rows.Add(fieldType.phone.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.@string.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            // textarea uses SqlDbType.Text like base64, but its core type is VarChar rather than
            // Text.
            dataTable.Rows.Add(fieldType.textarea.ToString(), SqlDbType.Text, typeof(string), CoreDbType.VarChar.ToString());
            dataTable.Rows.Add(fieldType.url.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.reference.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.multipicklist.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.picklist.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.combobox.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            dataTable.Rows.Add(fieldType.encryptedstring.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
            // time uses SqlDbType.DateTime and the DateTime CLR type, but the Time core type.
            dataTable.Rows.Add(fieldType.time.ToString(), SqlDbType.DateTime, typeof(DateTime), CoreDbType.Time.ToString());
            return dataTable;
        }
    }
}
