// Stand-in for the GemBox.Spreadsheet library (which no registry serves): CSV reading and writing
// as plain text, into and out of a worksheet that ClosedXML holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace GemBox.Spreadsheet
{
    internal static class CsvText
    {
        public static void Read(Stream stream, CsvLoadOptions options, ExcelWorksheet sheet)
        {
            using var reader = new StreamReader(stream, options.Encoding ?? Encoding.UTF8, true, 4096, true);
            var text = reader.ReadToEnd();
            var rowIndex = 0;
            foreach (var fields in Split(text, options.Separator))
            {
                for (var column = 0; column < fields.Count; column++)
                {
                    if (fields[column].Length > 0)
                        sheet.Cells[rowIndex, column].Value = Parse(fields[column], options);
                }
                rowIndex++;
            }
        }

        public static void Write(ExcelWorksheet sheet, Stream stream, CsvSaveOptions options)
        {
            using var writer = new StreamWriter(stream, options.Encoding ?? new UTF8Encoding(false), 4096, true);
            var columns = sheet.CalculateMaxUsedColumns();
            var rows = sheet.Rows.Count;
            for (var row = 0; row < rows; row++)
            {
                for (var column = 0; column < columns; column++)
                {
                    if (column > 0)
                        writer.Write(options.Separator);
                    writer.Write(Quote(Format(sheet.Cells[row, column].Value), options.Separator));
                }
                writer.Write("\r\n");
            }
        }

        private static object Parse(string field, CsvLoadOptions options)
        {
            if (options.ParseNumbers && double.TryParse(field, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                return number;
            if (options.ParseDates && DateTime.TryParse(field, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return date;
            return field;
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case DateTime date:
                    return date.TimeOfDay == TimeSpan.Zero
                        ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                        : date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        private static string Quote(string text, char separator)
        {
            if (text.IndexOf(separator) < 0 && text.IndexOf('"') < 0 && text.IndexOf('\n') < 0 && text.IndexOf('\r') < 0)
                return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>Splits CSV text into records of fields; quoted fields may hold separators, quotes and line breaks.</summary>
        private static IEnumerable<List<string>> Split(string text, char separator)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            var any = false;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                any = true;
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    fields.Add(field.ToString());
                    field.Clear();
                    yield return fields;
                    fields = new List<string>();
                    any = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            if (any)
            {
                fields.Add(field.ToString());
                yield return fields;
            }
        }
    }
}
