/*
 * Produces a fixed table that maps Salesforce field type names to a SqlDbType, a CLR type and a
 * CoreDbType name. It is rebuilt on each call and needs no connection. TypeName holds the
 * fieldType enum name as text, the same form ColumnSchema compares NATIVE_DATA_TYPE against.
 */
using System;
using System.Data;
using Selmerel.Core;
using fieldType = Salesforce.Ado.Net.SalesforceRestV1.fieldType;

namespace Salesforce.Ado.Net;

public class DataTypeSchema
{
    public static DataTable GetSchema()
    {
        var dataTable = new DataTable("DataTypes");

        dataTable.Columns.Add("TypeName", typeof(string));
        // SQL_TYPE and TYPE hold an enum value and a Type object rather than strings, while
        // CORE_DB_TYPE holds the CoreDbType name as text.
        dataTable.Columns.Add("SQL_TYPE", typeof(SqlDbType));
        dataTable.Columns.Add("TYPE", typeof(Type));
        dataTable.Columns.Add("CORE_DB_TYPE", typeof(string));

        // Free-form and structured values (anyType, address, json) all map to VarChar strings with
        // the LongText core type.
        dataTable.Rows.Add(fieldType.anyType.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.LongText).ToString());
        dataTable.Rows.Add(fieldType.address.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.LongText).ToString());
        dataTable.Rows.Add(fieldType.json.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.LongText).ToString());
        dataTable.Rows.Add(fieldType.time.ToString(), SqlDbType.DateTime, typeof(DateTime), (CoreDbType.Time).ToString());
        // base64 content is carried as a string but tagged with the Xml core type.
        dataTable.Rows.Add(fieldType.base64.ToString(), SqlDbType.Text, typeof(string), (CoreDbType.Xml).ToString());
        dataTable.Rows.Add(fieldType.boolean.ToString(), SqlDbType.Bit, typeof(bool), (CoreDbType.Boolean).ToString());
        // currency is Money in SQL terms but double as its CLR type.
        dataTable.Rows.Add(fieldType.currency.ToString(), SqlDbType.Money, typeof(double), (CoreDbType.Money).ToString());
        dataTable.Rows.Add(fieldType.date.ToString(), SqlDbType.Date, typeof(DateTime), (CoreDbType.Date).ToString());
        dataTable.Rows.Add(fieldType.datetime.ToString(), SqlDbType.DateTime, typeof(DateTime), (CoreDbType.DateTime).ToString());
        // double and percent share Real and double, yet double reports Decimal as its core type
        // while percent reports Double.
        dataTable.Rows.Add(fieldType.@double.ToString(), SqlDbType.Real, typeof(double), (CoreDbType.Decimal).ToString());
        dataTable.Rows.Add(fieldType.email.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        // Record ids are plain NVarChar strings here, as are the reference fields below.
        dataTable.Rows.Add(fieldType.id.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        // int uses SqlDbType.Int and CoreDbType.Int32 but long as its CLR type.
        dataTable.Rows.Add(fieldType.@int.ToString(), SqlDbType.Int, typeof(long), (CoreDbType.Int32).ToString());
        dataTable.Rows.Add(fieldType.percent.ToString(), SqlDbType.Real, typeof(double), (CoreDbType.Double).ToString());
        dataTable.Rows.Add(fieldType.phone.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.@string.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        // textarea, unlike string, maps to Text and LongText rather than VarChar and NVarChar.
        dataTable.Rows.Add(fieldType.textarea.ToString(), SqlDbType.Text, typeof(string), (CoreDbType.LongText).ToString());
        dataTable.Rows.Add(fieldType.url.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.reference.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.multipicklist.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.picklist.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.combobox.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.encryptedstring.ToString(), SqlDbType.VarChar, typeof(string), (CoreDbType.NVarChar).ToString());
        dataTable.Rows.Add(fieldType.time.ToString(), SqlDbType.DateTime, typeof(DateTime), (CoreDbType.DateTime).ToString());

        return dataTable;
    }
}
