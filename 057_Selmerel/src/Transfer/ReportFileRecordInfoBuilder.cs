using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Reads a delimited report sample file and builds one report layout per kind of record, the kind
	/// being the first value of each record. Each layout gets a positional field for every column of
	/// the widest record of its kind.
	/// </summary>
	public class ReportFileRecordInfoBuilder
	{
		public ReportFileTreeInfo Build(string filePath, DelimitedOptions options)
		{
			var info = new ReportFileTreeInfo();
			var layouts = new Dictionary<string, ReportLayout>();

			var streamReader = CPStreamReader.Create(filePath, true);
			try
			{
				var reader = new DelimitedLineReader(streamReader, options);
				foreach (var line in reader)
				{
					if (line.Values.Count == 0)
						continue;

					var kind = line.Values[0] ?? string.Empty;
					if (!layouts.TryGetValue(kind, out var layout))
					{
						layout = new ReportLayout { Name = GetLayoutName(info, kind) };
						layouts.Add(kind, layout);
						info.RecordLayouts.Add(layout);
					}

					// Records wider than the layout add positional fields for the extra columns.
					for (var i = layout.Fields.Count; i < line.Values.Count; i++)
					{
						var field = layout.CreateField();
						field.Name = string.Format(Localizable.Strings.Field_P0, i);
						field.Index = i;
						field.DataType = DataType.String;
						layout.Fields.Add(field);
					}
				}
			}
			finally
			{
				streamReader.Close();
			}

			return info;
		}

		/// <summary>
		/// The record kind made into a valid name ("Record" when empty), with "_n" appended while
		/// another layout already has it.
		/// </summary>
		private static string GetLayoutName(ReportFileTreeInfo info, string kind)
		{
			var baseName = string.IsNullOrWhiteSpace(kind) ? "Record" : kind.MakeValidName();
			var name = baseName;
			for (var n = 1; info.RecordLayouts.Exists(l => l.Name == name); n++)
			{
				name = $"{baseName}_{n}";
			}

			return name;
		}
	}
}
