/*
 * Builds a COLUMNS schema table for one BigQuery table from the schema that the connection's
 * client fetches. GetColumns checks the table name, creates the empty table and passes each
 * top-level field to ProcessFields. ProcessFields recurses into RECORD fields through
 * ProcessAddRecord, which builds a dotted parent path, and writes every other field as a row
 * through AddColumnRow. isMetadata renames two output columns, and the optional filter keeps only
 * leaf fields whose own name matches. API failures are rethrown as BqException, and a successful
 * read records the dataset on the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using Selmerel.Localization;
using Google;
using Google.Apis.Bigquery.v2.Data;
using Google.Cloud.BigQuery.V2; //NuGet package

namespace BigQuery.Ado.Net
{
    internal class ColumnSchema
    {
        public static DataTable GetColumns(BqConnection connection, string[] restrictionValues, bool isMetadata = false, List<string> filter = null)
        {

            // restrictionValues must have at least three entries: index 0 is the dataset and index
            // 2 the table, while index 1 is not read here.
            if (string.IsNullOrEmpty(restrictionValues[2]))
            {
                throw new BqException(Localizable.Messages.TableNameMustBeProvidedForCOLUMNSSchemaCollection.Text);
            }

            var dataTable = BuildColumnDataTable(isMetadata);
            try
            {
                // Fetches the table metadata using dataset restrictionValues[0] and table
                // restrictionValues[2].
                var response = connection?.Client?.GetTable(restrictionValues[0], restrictionValues[2]);

                var fieldSchemaList = response.Schema.Fields;

                if (response == null || response.Schema.Fields == null)
                {
                    return dataTable;
                }

                // Each top-level field uses its own position as its ordinal.
                for (var i = 0; i < fieldSchemaList.Count; i++)
                {
                    ProcessFields(dataTable, fieldSchemaList[i], i, restrictionValues[2], isMetadata, filter);
                }
            }
            catch (Exception e)
            {
                // Unauthorized responses become the localized credentials message. Other API
                // errors that carry details use the first error's message, and any other exception
                // keeps its message and wraps its inner exception.
                if (e is GoogleApiException && ((GoogleApiException)e).HttpStatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new BqException(Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
                }

                if (e is GoogleApiException && ((GoogleApiException)e).Error.Errors.Count > 0)
                {
                    throw new BqException(((GoogleApiException)e).Error.Errors[0].Message, e);
                }

                throw new BqException(e.Message, e?.InnerException ?? e);
            }

            // This runs only after a successful read, since every failure leaves through the catch
            // block.
            connection.Dataset = restrictionValues[0];
            return dataTable;
        }

        private static void ProcessFields(DataTable dataTable, TableFieldSchema field, int i, string tableName,
            bool isMetadata, List<string> filter, string parent = null)
        {
            if (field.Type == BqHelper.fieldType.RECORD.ToString())
            {
                ProcessAddRecord(dataTable, field, i, tableName, isMetadata, filter, parent);
                return;
            }

            AddColumnRow(dataTable, field, i, tableName, isMetadata, filter, parent);
        }

        /// <summary>
        /// Worked example: a REPEATED record "address" with child "city" gives parent "address[]"
        /// and column name "address[].city". A record at ordinal 2 with two children gives them
        /// ordinals 2 and 3.
        /// </summary>
        private static void ProcessAddRecord(DataTable dataTable, TableFieldSchema field, int index,
            string tableName, bool isMetadata, List<string> filter, string parent = null)
        {
            parent = parent == null ? field.Name : parent + "." + field.Name;
            // Only REPEATED records get the "[]" suffix; a nullable or required record keeps its
            // plain name.
            parent = field.Mode.ToString().ToUpper().Equals("REPEATED") ? parent + "[]" : parent;
            for (int i = 0; i < field.Fields.Count; i++)
            {
                ProcessFields(dataTable, field.Fields[i], i + index, tableName, isMetadata, filter, parent);
            }
        }

        /// <summary>
        /// The isMetaData switch renames COLUMN_NAME to ColumnName and CHARACTER_MAXIMUM_LENGTH to
        /// ColumnSize, keeping the same column order.
        /// </summary>
        private static DataTable BuildColumnDataTable(bool isMetaData)
        {
            DataTable dataTable = new DataTable("COLUMNS");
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
            dataTable.Columns.Add("ORDINAL_POSITION", typeof(Int32));
            dataTable.Columns.Add("DATA_TYPE", typeof(string));
            dataTable.Columns.Add("NUMERIC_PRECISION", typeof(Int32));
            if (isMetaData)
            {
                dataTable.Columns.Add("ColumnSize", typeof(Int32));
            }
            else
            {
                dataTable.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(Int32));
            }

            dataTable.Columns.Add("NUMERIC_SCALE", typeof(Int32));
            dataTable.Columns.Add("IS_NULLABLE", typeof(bool));
            dataTable.Columns.Add("DESCRIPTION", typeof(string));
            dataTable.Columns.Add("REPEATED", typeof(bool));

            return dataTable;
        }

        private static void AddColumnRow(DataTable dataTable, TableFieldSchema field, int index, string tableName,
            bool isMetadata, List<string> filter, string parent = null)
        {
            // The filter is lowercased and compared with the field's own name, not its dotted
            // path, so "city" keeps "address[].city". Record fields are never filtered themselves,
            // only their leaf fields.
            filter = filter?.ConvertAll(f => f.ToLower());
            if (filter != null && !filter.Contains(field.Name.ToString().ToLower()))
            {
                return;
            }

            DataRow dataRow = dataTable.NewRow();
            // TABLE_SCHEMA is always left empty; the dataset is not written into rows.
            dataRow["TABLE_SCHEMA"] = null;
            dataRow["TABLE_NAME"] = tableName;
            if (isMetadata)
            {
                dataRow["ColumnName"] = parent == null ? field.Name : parent + "." + field.Name;
            }
            else
            {
                dataRow["COLUMN_NAME"] = parent == null ? field.Name : parent + "." + field.Name;
            }
            dataRow["ORDINAL_POSITION"] = index;
            dataRow["DATA_TYPE"] = field.Type;
            // Precision, MaxLength and Scale are optional. A missing value becomes DBNull, and a
            // present value is parsed from its string form into Int32, which throws
            // OverflowException above Int32.MaxValue.
            dataRow["NUMERIC_PRECISION"] =
                !field.Precision.HasValue
                    ? DBNull.Value
                    : Int32.Parse(field.Precision.ToString());
            if (isMetadata)
            {
                dataRow["ColumnSize"] =
                    !field.MaxLength.HasValue
                        ? DBNull.Value
                        : Int32.Parse(field.MaxLength.ToString());
            }
            else
            {
                dataRow["CHARACTER_MAXIMUM_LENGTH"] =
                    !field.MaxLength.HasValue
                        ? DBNull.Value
                        : Int32.Parse(field.MaxLength.ToString());
            }
            dataRow["NUMERIC_SCALE"] =
                !field.Scale.HasValue ? DBNull.Value : Int32.Parse(field.Scale.ToString());
            // A field with no mode counts as nullable. REQUIRED and REPEATED fields are not
            // nullable, and REPEATED is also flagged in its own column.
            dataRow["IS_NULLABLE"] = field.Mode == null || field.Mode.ToString().ToUpper().Equals("NULLABLE");
            dataRow["REPEATED"] = field.Mode != null && field.Mode.ToString().ToUpper().Equals("REPEATED");
            dataRow["DESCRIPTION"] = field.Description;

            dataTable.Rows.Add(dataRow);
        }
    }
}
