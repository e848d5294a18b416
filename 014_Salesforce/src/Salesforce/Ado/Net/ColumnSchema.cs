/*
 * Builds a COLUMNS schema table for one Salesforce object. GetColumns fetches the object's
 * description through the connection, flattens its fields with SfHelper.FieldstoDataTable, and
 * passes each field row and its position to AddColumnRow. BuildColumnDataTable fixes the column
 * layout first. The same isMetadata flag must reach both helpers, because it swaps COLUMN_NAME and
 * CHARACTER_MAXIMUM_LENGTH for ColumnName and ColumnSize. Any failure after the name check comes
 * back as an SfException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using static Selmerel.Localization.Localizable;
using fieldType = Salesforce.Ado.Net.SalesforceRestV1.fieldType;

namespace Salesforce.Ado.Net;
internal class ColumnSchema
{
    public static DataTable GetColumns(SfConnection connection, string tableName, bool isMetadata = false, List<string> filter = null)
    {
        // The name check sits outside the try, so its SfException is thrown as is and not wrapped
        // a second time.
        if (string.IsNullOrEmpty(tableName))
            throw new SfException(Messages.TableNameMustBeProvidedForCOLUMNSSchemaCollection.Text);

        var columns = BuildColumnDataTable(isMetadata);

        try
        {
            // The object name is lowercased before the lookup; when no description comes back, the
            // empty but fully shaped table is returned.
            var jObject = connection.GetsObject(tableName.ToLower());
            if (jObject == null)
                return columns;

            var fieldDetails = SfHelper.FieldstoDataTable(jObject);

            // The loop index becomes ORDINAL_POSITION before filtering, so kept fields hold their
            // place in the full list: if Name is the third field and the filter is ["name"], only
            // its row is added, with position 2.
            for (int i = 0; i < fieldDetails.Rows.Count; i++)
                AddColumnRow(columns, fieldDetails.Rows[i], i, tableName, isMetadata, filter);
        }
        catch (Exception exp)
        {
            // Wraps the inner exception when there is one, otherwise the caught exception itself.
            throw new SfException(exp.Message, exp?.InnerException ?? exp);
        }

        return columns;
    }

    private static DataTable BuildColumnDataTable(bool isMetaData)
    {
        var dataTable = new DataTable("COLUMNS");

        dataTable.Columns.Add("TABLE_SCHEMA", typeof(string));
        dataTable.Columns.Add("TABLE_NAME", typeof(string));
        if (isMetaData)
        {
            dataTable.Columns.Add("ColumnName", typeof(string));
        }
        else
        {
            dataTable.Columns.Add("COLUMN_NAME", typeof(string));
        }
        dataTable.Columns.Add("ORDINAL_POSITION", typeof(int));
        dataTable.Columns.Add("NATIVE_DATA_TYPE", typeof(string));
        dataTable.Columns.Add("NUMERIC_PRECISION", typeof(int));
        if (isMetaData)
        {
            dataTable.Columns.Add("ColumnSize", typeof(int));
        }
        else
        {
            dataTable.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(int));
        }
        dataTable.Columns.Add("NUMERIC_SCALE", typeof(int));
        dataTable.Columns.Add("COLUMN_DEFAULT", typeof(string));
        dataTable.Columns.Add("IS_NULLABLE", typeof(bool));
        dataTable.Columns.Add("PRIMARY_KEY", typeof(bool));
        dataTable.Columns.Add("AUTO_NUMBER", typeof(bool));
        dataTable.Columns.Add("CUSTOM_FIELD", typeof(bool));
        dataTable.Columns.Add("EXTERNAL_ID", typeof(bool));
        dataTable.Columns.Add("LABEL", typeof(string));
        dataTable.Columns.Add("CALCULATED", typeof(bool));
        dataTable.Columns.Add("FILTERABLE", typeof(bool));
        dataTable.Columns.Add("CREATEABLE", typeof(bool));
        dataTable.Columns.Add("UPDATEABLE", typeof(bool));

        return dataTable;
    }

    private static void AddColumnRow(DataTable dataTable, DataRow field, int index, string tableName, bool isMetadata, List<string> filter)
    {
        // Lowercasing both the filter and each field name makes the match case-insensitive; a null
        // filter stays null and admits every field, while an empty list admits none.
        filter = filter?.ConvertAll(f => f.ToLower());

        if (filter != null && !filter.Contains(field["name"].ToString().ToLower()))
            return;

        var row = dataTable.NewRow();

        row["TABLE_SCHEMA"] = null;
        row["TABLE_NAME"] = tableName;

        if (isMetadata) row["ColumnName"] = field["name"];
        else row["COLUMN_NAME"] = field["name"];
        row["ORDINAL_POSITION"] = index;
        row["NATIVE_DATA_TYPE"] = field["type"];
        // These int.Parse and bool.Parse calls throw when a value is missing or malformed, and
        // GetColumns turns that into an SfException.
        row["NUMERIC_PRECISION"] = int.Parse(field["precision"].ToString());
        if (isMetadata) row["ColumnSize"] = int.Parse(field["length"].ToString());
        else row["CHARACTER_MAXIMUM_LENGTH"] = int.Parse(field["length"].ToString());
        row["NUMERIC_SCALE"] = int.Parse(field["scale"].ToString());
        row["COLUMN_DEFAULT"] = field["defaultValueFormula"];
        row["IS_NULLABLE"] = bool.Parse(field["nillable"].ToString());
        // A field counts as primary key only when its native type equals the id type name, so a
        // reference field is not marked.
        row["PRIMARY_KEY"] = field["type"].Equals(fieldType.id.ToString());
        row["AUTO_NUMBER"] = bool.Parse(field["autoNumber"].ToString());
        row["CUSTOM_FIELD"] = bool.Parse(field["custom"].ToString());
        row["EXTERNAL_ID"] = bool.Parse(field["externalId"].ToString());
        row["LABEL"] = field["label"];
        row["CALCULATED"] = bool.Parse(field["calculated"].ToString());
        row["FILTERABLE"] = bool.Parse(field["filterable"].ToString());
        row["CREATEABLE"] = bool.Parse(field["createable"].ToString());
        row["UPDATEABLE"] = bool.Parse(field["updateable"].ToString());

        dataTable.Rows.Add(row);
    }
}
