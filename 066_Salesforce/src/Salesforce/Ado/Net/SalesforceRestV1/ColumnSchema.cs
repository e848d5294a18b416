/*
 * Builds two schema tables for the ADO.NET layer: a COLUMNS table that describes each field of one
 * object, and a DataTypes table that maps field type names to SQL, CLR and core database types.
 * GetColumns creates the empty COLUMNS shape first. It then asks the connection for the object's
 * description, flattens that description's fields into rows through SfHelper, and copies each row
 * into one output row, using the row's position as its ordinal. Any failure during the fetch or
 * the conversion is rethrown as SfException. DataTypeSchema needs no connection and returns the
 * same 22 rows on every call.
 */
using System;
using System.Data;
using Selmerel.Core;

namespace Salesforce.Ado.Net.SalesforceRestV1;

/// <summary>
/// Stateless; every member is static, so calls can share nothing but the connection passed in.
/// </summary>
internal class ColumnSchema
{
  /// <summary>
  /// Requires a non-empty table name. If the object cannot be described, it returns the full
  /// 19-column table with zero rows rather than null.
  /// </summary>
  public static DataTable GetColumns(SfConnection connection, string tableName)
  {
    // Checked before any request is sent, so an empty name never reaches the connection.
    if (string.IsNullOrEmpty(tableName))
      throw new SfException(Selmerel.Localization.Localizable.Messages.TableNameMustBeProvidedForCOLUMNSSchemaCollection.Text);

    // Built outside the try block so that the early return on a missing object still hands back a
    // correctly shaped table.
    DataTable dataTable = BuildColumnDataTable();

    try
    {
      var jObject = connection.GetsObject(tableName);
      // A null description is not an error here; callers reading the COLUMNS collection get an
      // empty result.
      if (jObject == null)
        return dataTable;

      var result = SfHelper.FieldstoDataTable(jObject);
      // The index is zero-based, so the first field gets ORDINAL_POSITION 0, the second 1, and so
      // on.
      for (int i = 0; i < result.Rows.Count; i++)
      {
        AddColumnRow(dataTable, result.Rows[i], i, tableName);
      }
    }
    catch (Exception ex)
    {
      // The original message is kept. The new exception's inner exception is the inner cause when
      // one exists, otherwise the caught exception itself. An SfException raised inside the block
      // is wrapped again.
      throw new SfException(ex.Message, ex.InnerException ?? ex);
    }

    return dataTable;
  }

  private static DataTable BuildColumnDataTable()
  {
    // Callers address these columns by name. SalesforceDbProvider.CreateColumnFromSchemaRow reads
    // PRIMARY_KEY, EXTERNAL_ID, LABEL, CALCULATED, FILTERABLE, CREATEABLE and UPDATEABLE, so
    // renaming any of them breaks that reader.
    var dataTable = new DataTable("COLUMNS")
      {
        Columns =
          {
            {"TABLE_SCHEMA", typeof(string)},
            {"TABLE_NAME", typeof(string)},
            {"COLUMN_NAME", typeof(string)},
            {"ORDINAL_POSITION", typeof(int)},
            {"NATIVE_DATA_TYPE", typeof(string)},
            {"NUMERIC_PRECISION", typeof(int)},
            {"CHARACTER_MAXIMUM_LENGTH", typeof(int)},
            {"NUMERIC_SCALE", typeof(int)},
            {"COLUMN_DEFAULT", typeof(string)},
            {"IS_NULLABLE", typeof(bool)},
            {"PRIMARY_KEY", typeof(bool)},
            {"AUTO_NUMBER", typeof(bool)},
            {"CUSTOM_FIELD", typeof(bool)},
            {"EXTERNAL_ID", typeof(bool)},
            {"LABEL", typeof(string)},
            {"CALCULATED", typeof(bool)},
            {"FILTERABLE", typeof(bool)},
            {"CREATEABLE", typeof(bool)},
            {"UPDATEABLE", typeof(bool)}
          }
      }
      ;

    return dataTable;
  }

  /// <summary>
  /// Copies one flattened field row. Numbers and flags are parsed from their string form, so an
  /// empty or non-numeric value throws FormatException. GetColumns turns that into an SfException
  /// and returns no partial table.
  /// </summary>
  private static void AddColumnRow(DataTable dataTable, DataRow field, int index, string tableName)
  {
    var newRow = dataTable.NewRow();
    // Objects have no schema level, so this column is left empty.
    newRow["TABLE_SCHEMA"] = null;
    newRow["TABLE_NAME"] = tableName;
    newRow["COLUMN_NAME"] = field["name"];
    newRow["ORDINAL_POSITION"] = index;
    newRow["NATIVE_DATA_TYPE"] = field["type"];
    newRow["NUMERIC_PRECISION"] = int.Parse(field["precision"].ToString());
    newRow["CHARACTER_MAXIMUM_LENGTH"] = int.Parse(field["length"].ToString());
    newRow["NUMERIC_SCALE"] = int.Parse(field["scale"].ToString());
    newRow["COLUMN_DEFAULT"] = field["defaultValueFormula"];
    newRow["IS_NULLABLE"] = bool.Parse(field["nillable"].ToString());
    // True only when the field's type string equals the name of fieldType.id. For example, type
    // "id" gives true and "reference" gives false. ForeignKeySchema.GetKeyField uses the same test
    // to pick a parent's key column.
    newRow["PRIMARY_KEY"] = field["type"].Equals(fieldType.id.ToString());
    newRow["AUTO_NUMBER"] = bool.Parse(field["autoNumber"].ToString());
    newRow["CUSTOM_FIELD"] = bool.Parse(field["custom"].ToString());
    newRow["EXTERNAL_ID"] = bool.Parse(field["externalId"].ToString());
    newRow["LABEL"] = field["label"];
    newRow["CALCULATED"] = bool.Parse(field["calculated"].ToString());
    newRow["FILTERABLE"] = bool.Parse(field["filterable"].ToString());
    newRow["CREATEABLE"] = bool.Parse(field["createable"].ToString());
    newRow["UPDATEABLE"] = bool.Parse(field["updateable"].ToString());
    dataTable.Rows.Add(newRow);
  }
}

/// <summary>
/// Static lookup of every field type this provider maps. Types not listed here have no row.
/// </summary>
public class DataTypeSchema
{
  public static DataTable GetSchema()
  {
    var schemaTable = new DataTable("DataTypes");
    schemaTable.Columns.Add("TypeName", typeof(string));
    // SQL_TYPE stores the SqlDbType enum value and TYPE stores a System.Type, not their names.
    // Only TypeName and CORE_DB_TYPE are strings.
    schemaTable.Columns.Add("SQL_TYPE", typeof(SqlDbType));
    schemaTable.Columns.Add("TYPE", typeof(Type));
    schemaTable.Columns.Add("CORE_DB_TYPE", typeof(string));

    schemaTable.Rows.Add(fieldType.anyType.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
    schemaTable.Rows.Add(fieldType.address.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NVarChar.ToString());
    schemaTable.Rows.Add(fieldType.base64.ToString(), SqlDbType.Text, typeof(string), CoreDbType.Text.ToString());
    schemaTable.Rows.Add(fieldType.boolean.ToString(), SqlDbType.Bit, typeof(bool), CoreDbType.Boolean.ToString());
    // Currency and, further down, percent use double on the CLR side, while their core types are
    // Money and Percentage.
    schemaTable.Rows.Add(fieldType.currency.ToString(), SqlDbType.Money, typeof(double), CoreDbType.Money.ToString());
    schemaTable.Rows.Add(fieldType.date.ToString(), SqlDbType.Date, typeof(DateTime), CoreDbType.Date.ToString());
    schemaTable.Rows.Add(fieldType.datetime.ToString(), SqlDbType.DateTime, typeof(DateTime), CoreDbType.DateTime.ToString());
    schemaTable.Rows.Add(fieldType.@double.ToString(), SqlDbType.Real, typeof(double), CoreDbType.Double.ToString());
    schemaTable.Rows.Add(fieldType.email.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.id.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    // Whole numbers are declared as SQL Int but carried as long and Int64.
    schemaTable.Rows.Add(fieldType.@int.ToString(), SqlDbType.Int, typeof(long), CoreDbType.Int64.ToString());
    schemaTable.Rows.Add(fieldType.percent.ToString(), SqlDbType.Real, typeof(double), CoreDbType.Percentage.ToString());
    schemaTable.Rows.Add(fieldType.phone.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.@string.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.textarea.ToString(), SqlDbType.Text, typeof(string), CoreDbType.NVarChar.ToString());
    schemaTable.Rows.Add(fieldType.url.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.reference.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.multipicklist.ToString(), SqlDbType.VarChar, typeof(string),
      CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.picklist.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.combobox.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    schemaTable.Rows.Add(fieldType.encryptedstring.ToString(), SqlDbType.VarChar, typeof(string), CoreDbType.NChar.ToString());
    // Time fields share the DateTime mapping of datetime rather than having a time-only type.
    schemaTable.Rows.Add(fieldType.time.ToString(), SqlDbType.DateTime, typeof(DateTime), CoreDbType.DateTime.ToString());
    return schemaTable;
  }
}
