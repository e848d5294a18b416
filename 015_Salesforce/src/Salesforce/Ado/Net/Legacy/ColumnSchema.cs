/*
 * Builds the COLUMNS schema collection for one Salesforce object. The table name is checked first,
 * then an empty 19-column DataTable is built, the object is described through the connection, and
 * each described field becomes one row. A null describe result yields the empty table. Any failure
 * during the describe or while building rows is rethrown as an SfException that keeps the original
 * as its inner exception.
 */
using System.Data;
using Selmerel.Localization;
using Selmerel.Salesforce.WebReference;

namespace Salesforce.Ado.Net.Legacy
{
    internal class ColumnSchema
    {
        public static DataTable GetColumns(
            SfConnection connection, string tableName)
        {
            // This check sits outside the try block, so its SfException reaches the caller
            // directly and is not wrapped again.
            if (string.IsNullOrEmpty(tableName))
            {
                throw new SfException(Localizable.Messages.TableNameMustBeProvidedForCOLUMNSSchemaCollection.Text);
            }

            // The table is built before the describe, so a null result can still return a
            // correctly shaped, empty table.
            var dataTable = BuildColumnDataTable();

            try
            {
                DescribeSObjectResult result = connection.GetsObject(tableName);
                if (result == null)
                {
                    return dataTable;
                }

                // Ordinals are zero-based and follow the order of result.fields, so the third
                // field gets ORDINAL_POSITION 2. TABLE_NAME comes from the describe result's name,
                // not from the caller's argument.
                for (var i = 0; i < result.fields.Length; i++)
                    AddColumnRow(dataTable, result.fields[i], i, result.name);
            }
            catch (System.Exception e)
            {
                // This also catches an SfException raised inside the block and wraps it again, so
                // callers see the original message with the first exception as inner.
                throw new SfException(e.Message, e);
            }

            return dataTable;
        }

        private static DataTable BuildColumnDataTable()
        {
            var dataTable = new DataTable("COLUMNS")
            {
                Columns =
                {
                    {"TABLE_SCHEMA", typeof (string)},
                    {"TABLE_NAME", typeof (string)},
                    {"COLUMN_NAME", typeof (string)},
                    {"ORDINAL_POSITION", typeof (int)},
                    {"NATIVE_DATA_TYPE", typeof (string)},
                    {"NUMERIC_PRECISION", typeof (int)},
                    {"CHARACTER_MAXIMUM_LENGTH", typeof (int)},
                    {"NUMERIC_SCALE", typeof (int)},
                    {"COLUMN_DEFAULT", typeof (string)},
                    {"IS_NULLABLE", typeof (bool)},
                    {"PRIMARY_KEY", typeof (bool)},
                    {"AUTO_NUMBER", typeof (bool)},
                    {"CUSTOM_FIELD", typeof (bool)},
                    {"EXTERNAL_ID", typeof (bool)},
                    {"LABEL", typeof (string)},
                    {"CALCULATED", typeof (bool)},
                    {"FILTERABLE", typeof (bool)},
                    {"CREATEABLE", typeof (bool)},
                    {"UPDATEABLE", typeof (bool)}
                }
            };
            return dataTable;
        }

        private static void AddColumnRow(DataTable dataTable, Field field, int index,
            string tableName)
        {
            DataRow row = dataTable.NewRow();
            row["TABLE_SCHEMA"] = null;
            row["TABLE_NAME"] = tableName;
            row["COLUMN_NAME"] = field.name;
            row["ORDINAL_POSITION"] = index;
            // This is the enum name, the same text DataTypeSchema puts in TypeName, so a column's
            // row can be matched to its type mapping.
            row["NATIVE_DATA_TYPE"] = field.type.ToString();
            row["NUMERIC_PRECISION"] = field.precision;
            row["CHARACTER_MAXIMUM_LENGTH"] = field.length;
            row["NUMERIC_SCALE"] = field.scale;
            row["COLUMN_DEFAULT"] = field.defaultValueFormula;
            row["IS_NULLABLE"] = field.nillable;
            // Only fields of type id are flagged as primary key; every other field gets false.
            row["PRIMARY_KEY"] = (field.type == fieldType.id);
            row["AUTO_NUMBER"] = field.autoNumber;
            row["CUSTOM_FIELD"] = field.custom;
            row["EXTERNAL_ID"] = field.externalId;
            row["LABEL"] = field.label;
            row["CALCULATED"] = field.calculated;
            row["FILTERABLE"] = field.filterable;
            row["CREATEABLE"] = field.createable;
            row["UPDATEABLE"] = field.updateable;
            dataTable.Rows.Add(row);
        }
    }
}
