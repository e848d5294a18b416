/*
 * Writes a sequence of data objects to a temporary CSV file and returns the file's path. Build
 * writes a header from the first record and then one line per record. Header and rows use the same
 * column indexes and the same CanWrite filter, so fields stay aligned with their names.
 * FormatValue turns each value into text according to its column's data type, and WriteRecord
 * quotes that text when needed. The table and update flag given to the constructor decide which
 * columns are written, and subclasses can override the formats, CanWrite and FormatValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Oql.Ado
{
    public class CsvFileBuilder
    {
        /// <summary>
        /// Entity supplies the column metadata, looked up by the same element indexes used for
        /// record values; IsUpdate picks whether update or create rules apply in CanWrite.
        /// </summary>
        protected Selmerel.Core.Table Entity;
        protected bool IsUpdate;

        public CsvFileBuilder(Selmerel.Core.Table table, bool isUpdate)
        {
            Entity = table;
            IsUpdate = isUpdate;
        }

        protected virtual string BooleanTrue => "1";
        protected virtual string BooleanFalse => "0";
        protected virtual string DatetimeFormat => "o";
        protected virtual string DateFormat => "yyyy-MM-dd";

        /// <summary>
        /// Returns the file path, or null when records is empty; totalRecords counts data lines,
        /// not the header. Every record must be a CDataObject, because the loop casts to that type.
        /// </summary>
        public string Build(IEnumerable<IDataObject> records, int[] elementsUpdatedIndexes, out int totalRecords)
        {
            totalRecords = 0;

            // The flag starts true and is cleared after the first record, so the header is written
            // exactly once, just before that record.
            bool headerWasWritten = true;

            // Only a ".tmp" part of the name is replaced; a name without it is used unchanged.
            string fileName = TempFileManager.GetTempFileName("CsvFileBuilder");
            fileName = fileName.Replace(".tmp", ".csv");

            try
            {
                using (StreamWriter textWriter = new StreamWriter(fileName))
                {
                    foreach (CDataObject data in records)
                    {
                        if (headerWasWritten)
                        {
                            WriteHeader(textWriter, data, elementsUpdatedIndexes);
                            headerWasWritten = false;
                        }

                        WriteRecord(textWriter, data, elementsUpdatedIndexes);

                        totalRecords++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed cast of a record, deletes the partial file and
                // is rethrown as a CPException with the original as its inner exception.
                if (FilePath.FileExists(fileName))
                    FilePath.DeleteFile(fileName);

                throw new CPException(ex.Message, ex);
            }

            // no need to return an empty file
            if (totalRecords == 0)
            {
                // A header is written only together with a first record, so a zero count means the
                // file holds nothing.
                FilePath.DeleteFile(fileName);
                return null;
            }

            return fileName;
        }

        /// <summary>
        /// A null value adds nothing between its commas, giving an empty field; three columns with
        /// a null middle value produce a line like 1,,x.
        /// </summary>
        private void WriteRecord(StreamWriter writer, CDataObject data, int[] elementsUpdatedIndexes)
        {
            StringBuilder builder = new StringBuilder();

            bool isFirst = true;
            for (int i = 0; i < elementsUpdatedIndexes.Length; i++)
            {
                // Same filter as WriteHeader, so each field lines up with its header name.
                if (!this.CanWrite(elementsUpdatedIndexes[i]))
                    continue;

                if (!isFirst)
                    builder.Append(",");

                isFirst = false;
                string value = FormatValue(data, elementsUpdatedIndexes[i]);

                if (value != null)
                {
                    // Embedded quotes are doubled, and the value is wrapped in quotes when it
                    // contains a comma, a quote or a line break. For example, a"b is written as
                    // "a""b".
                    value = value.Replace("\"", "\"\"");

                    if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                    {
                        // string contains a special character so we need to quote it
                        builder.Append("\"");
                        builder.Append(value);
                        builder.Append("\"");
                    }
                    else
                        builder.Append(value);
                }
            }

            writer.WriteLine(builder);
        }

        /// <summary>
        /// For an update, a primary key column is written even when it is not updateable, so each
        /// row carries its key; for an insert, only createable columns are written.
        /// </summary>
        protected virtual bool CanWrite(int elementIndex)
        {
            TableColumn element = Entity.Columns[elementIndex];

            if (element.IsPrimaryKey && IsUpdate)
                return true;

            return IsUpdate ? element.IsUpdateable : element.IsCreateable;
        }

        /// <summary>
        /// Column names come from the first record's metadata, indexed the same way as
        /// Entity.Columns.
        /// </summary>
        private void WriteHeader(StreamWriter writer, IDataObject data, int[] elementsUpdatedIndexes)
        {
            StringBuilder builder = new StringBuilder();

            bool isFirst = true;
            for (int i = 0; i < elementsUpdatedIndexes.Length; i++)
            {
                if (!this.CanWrite(elementsUpdatedIndexes[i]))
                    continue;

                if (!isFirst)
                    builder.Append(",");

                isFirst = false;
                builder.Append(data.Meta.Elements[elementsUpdatedIndexes[i]].Name);
            }

            writer.WriteLine(builder.ToString());
        }

        /// <summary>
        /// Strings, dates and booleans get their own formats; every other type goes through
        /// Convert.ToString with the invariant culture, so 1.5m becomes "1.5" whatever the current
        /// culture is.
        /// </summary>
        protected virtual string FormatValue(CDataObject data, int elementIndex)
        {
            TableColumn element = Entity.Columns[elementIndex];
            object value = data.GetValue(elementIndex);

            if (value == null)
                return null;

            if (element.DataType == DataType.String)
            {
                return GetString(element, value);
            }

            if (element.DataType == DataType.Date)
            {
                string dateValue = GetDateString(element, (DateTime)value);
                return dateValue;
            }

            if (element.DataType == DataType.Boolean)
            {
                // Uses the overridable BooleanTrue and BooleanFalse, "1" and "0" unless a subclass
                // overrides them.
                return (bool)value ? BooleanTrue : BooleanFalse;
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Columns marked DateAndTime use the "o" round-trip ISO 8601 format with fractional
        /// seconds; all other date columns keep only the year, month and day.
        /// </summary>
        private string GetDateString(TableColumn column, DateTime dateTime)
        {
            // get date time as ISO
            if (column.DateTimeFormat == ValueDateTimeFormat.DateAndTime)
            {
                return dateTime.ToString(DatetimeFormat);
            }

            return dateTime.ToString(DateFormat);
        }

        /// <summary>
        /// Truncates only when the column has a positive length; with Length 3, "abcdef" becomes
        /// "abc", and a length of 0 or less leaves the text whole.
        /// </summary>
        private static string GetString(TableColumn column, object value)
        {
            string str = value.ToString();

            if (column.Length > 0 && str.Length > column.Length)
            {
                return str.Substring(0, (int)column.Length);
            }

            return str;
        }
    }
}
