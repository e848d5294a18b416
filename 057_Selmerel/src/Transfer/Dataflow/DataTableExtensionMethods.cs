using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Reads the CSV files that R and Python scripts write back into a DataTable.
    /// </summary>
    public static class DataTableExtensionMethods
    {
        /// <summary>
        /// The first line holds the column names; every value is kept as text. Fields may be
        /// quoted with double quotes, a doubled quote standing for one quote.
        /// </summary>
        public static DataTable ConvertCSVtoDataTable(this string filePath)
        {
            var table = new DataTable();

            using var reader = new StreamReader(filePath);
            var header = reader.ReadLine();
            if (header == null)
                return table;

            foreach (var name in SplitCsvLine(header))
            {
                table.Columns.Add(name);
            }

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0)
                    continue;

                var fields = SplitCsvLine(line);
                var row = table.NewRow();

                for (var i = 0; i < table.Columns.Count && i < fields.Count; i++)
                {
                    row[i] = fields[i];
                }

                table.Rows.Add(row);
            }

            return table;
        }

        private static List<string> SplitCsvLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;

            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];

                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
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
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            fields.Add(field.ToString());
            return fields;
        }
    }
}
