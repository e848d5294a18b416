/*
 * Converts DataTable contents to and from CSV and XML text, and prints tables to the console.
 * FromCSV reads the layout that ToCSV writes: a header line, then one line per row, with each line
 * ending in a newline.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Server;

public static class DataTableExtensions
{
	public static string ToCSV(this DataTable dtDataTable)
	{
		StringBuilder sb = new StringBuilder();

		for (int i = 0; i < dtDataTable.Columns.Count; i++)
		{
			sb.Append(dtDataTable.Columns[i]);
			if (i < dtDataTable.Columns.Count - 1)
			{
				sb.Append(",");
			}
		}

		sb.AppendLine();

		foreach (DataRow dr in dtDataTable.Rows)
		{
			for (int i = 0; i < dtDataTable.Columns.Count; i++)
			{
				// DBNull writes nothing, which leaves an empty field between the commas. A value
				// containing a comma is wrapped in double quotes, so a row holding a,b and 3
				// becomes "a,b",3.
				if (!Convert.IsDBNull(dr[i]))
				{
					string? value = dr[i].ToString();
					if (value.Contains(','))
					{
						value = String.Format("\"{0}\"", value);
						sb.Append(value);
					}
					else
					{
						sb.Append(dr[i]);
					}

				}

				if (i < dtDataTable.Columns.Count - 1)
				{
					sb.Append(",");
				}
			}

			sb.AppendLine();
		}

		return sb.ToString();
	}

	public static DataTable FromCSV(this DataTable dtDataTable, string csv)
	{
		// The receiver is replaced with a new table, so its contents are ignored; columns added by
		// name are string columns.
		dtDataTable = new DataTable();
		string[] lines = csv.Replace("\r\n", "\n").Split('\n');

		// Skips the last split line, which is the empty text after the trailing newline. For
		// example, "A,B\n1,2\n" splits into A,B then 1,2 then empty, and yields one header and one
		// row.
		for (int i = 0; i < lines.Count() - 1; i++)
		{
			var values = SplitCsvLine(lines[i]);
			if (i == 0)
			{
				for (int c = 0; c < values.Count(); c++)
				{
					dtDataTable.Columns.Add(values[c]);
				}
			}
			else
			{
				// A row with fewer values than columns leaves the remaining columns DBNull.
				DataRow dr = dtDataTable.NewRow();
				for (int c = 0; c < values.Count(); c++)
				{
					dr[c] = values[c];
				}
				dtDataTable.Rows.Add(dr);

			}
		}
		return dtDataTable;
	}

	private static string[] SplitCsvLine(string line)
	{
		var values = new List<string>();
		var current = new StringBuilder();
		bool inQuotes = false;
		bool fieldStart = true;
		for (int i = 0; i < line.Length; i++)
		{
			char ch = line[i];
			// A quote opens quoting only as a field's first character and closes it only when
			// followed by a comma or the line end; any other quote is kept as text. For example,
			// "a,b",3 yields a,b and 3.
			if (fieldStart && ch == '"')
			{
				inQuotes = true;
			}
			else if (inQuotes && ch == '"' && (i + 1 == line.Length || line[i + 1] == ','))
			{
				inQuotes = false;
			}
			else if (!inQuotes && ch == ',')
			{
				values.Add(current.ToString());
				current.Clear();
				fieldStart = true;
				continue;
			}
			else
			{
				current.Append(ch);
			}
			fieldStart = false;
		}
		values.Add(current.ToString());
		return values.ToArray();
	}

	public static string ToXML(this DataTable dtDataTable)
	{
		var xmlSerializer = new XmlSerializer(dtDataTable.GetType());

		using (var sw = new StringWriter())
		{
			xmlSerializer.Serialize(sw, dtDataTable);
			return sw.ToString();
		}
	}

	/// <summary>
	/// Ignores the receiver and returns the table deserialized by XmlSerializer.
	/// </summary>
	public static DataTable FromXML(this DataTable dtDataTable, string xmlString)
	{
		dtDataTable = new DataTable();

		var serializer = new XmlSerializer(typeof(DataTable));

		using (var stringReader = new StringReader(xmlString))
		{
			dtDataTable = (DataTable)serializer.Deserialize(stringReader);
			return dtDataTable;
		}
	}

	public static string ToXML(this DataSet dsDataSet)
	{
		var tableSerializer = new XmlSerializer(dsDataSet.GetType());

		using (var sw = new StringWriter())
		{
			tableSerializer.Serialize(sw, dsDataSet);
			return sw.ToString();
		}
	}

	public static DataSet FromXML(this DataSet dsDataSet, string xmlString)
	{
		dsDataSet = new DataSet();
		var serializer = new XmlSerializer(typeof(DataSet));

		using (var stringReader = new StringReader(xmlString))
		{
			dsDataSet = (DataSet)serializer.Deserialize(stringReader);
			return dsDataSet;
		}
	}

	public static void PrintDataTable(DataTable table)
	{
		foreach (DataColumn col in table.Columns)
		{
			Console.Write(col.ColumnName + "\t");
		}
		Console.WriteLine();

		foreach (DataRow row in table.Rows)
		{
			foreach (DataColumn col in table.Columns)
			{
				Console.Write($"{row[col]}\t");
			}
			Console.WriteLine();
		}
	}
}
