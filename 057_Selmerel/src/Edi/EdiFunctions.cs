/*
 * Detects the dialect, version and message type of an EDI file. The first line's leading word and
 * the non-word characters after it pick the dialect and element delimiter. Those values drive the
 * reader options. Up to eleven delimited lines are then scanned for header segments whose fields
 * fill in version and message type, with later segments overwriting earlier values.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Edi
{
#pragma warning disable CS1591
   
	[RuleFunctionClass]
	public static class EdiFunctions
	{
		[Function("Reads the first line of text of an EDI file and returns the meta-data.", ReturnDescription = "Meta-data including the dialect, version, and message type.")]
		[Category("Files")]
		[Parameter("filePath", "Full path of the file.")]
		public static EdiMetaProperties GetEDIFileMetaData(string filePath)
		{
			string line = FilePath.ReadLines(filePath).FirstOrDefault();
			if (string.IsNullOrWhiteSpace(line))
				return null;
			
			// _WordRegex captures the leading word and the next one or two non-word characters:
			// for a line starting "ISA*00*" group 1 is ISA and group 2 is *, and for "UNA:+."
			// group 3 is +.
			var match = _WordRegex.Match(line);
			var props = GetEDIFileMetaData(match);
			if (props == null)
				return null;
			var options = GetEDIOptions(props);
			using DelimitedLineReader reader = new DelimitedLineReader(filePath, options);

			FillProps(reader, props);
			
			return props;
		}

		private static void FillProps(DelimitedLineReader reader, EdiMetaProperties props)
		{
			DelimitedLine line = null;
			int count = 0, maxLines = 10;
			// count starts at 0 and is compared before it is incremented, so the loop runs at most
			// eleven times. It also stops at end of input, where line is null and the switch falls
			// to default.
			do
			{
				line = reader.ReadDelimitedLine();

				switch (line?.FirstField)
				{
					case "ISA":
						props.Version = line.Values[12];
						break;
					case "GS":
						props.Version = line.Values[8];
						break;
					case "MSH":
						props.MessageType = line.Values[8];
						props.Version = line.Values[11];
						break;
					case "UNH":
						// For a value such as ORDERS:D:96A:UN the captured separator is ':', and
						// the tokens give message type ORDERS and version D96A from the second and
						// third parts.
						var match = _WordRegex.Match(line.Values[2]);
						char middle = match.Groups[2].Value[0];
						props.MessageType = match.Groups[1].Value;
						var tokens = line.Values[2].Split(middle);
						props.MessageType = tokens[0];
						props.Version = tokens[1] + tokens[2];
						break;
					case "ST":
						props.MessageType = line.Values[1];
						break;
					default:
						break;
				}

				if (line == null)
					break;
			} while (count++ < maxLines);
		}

		private static EdiReaderWriterOptions GetEDIOptions(EdiMetaProperties props)
		{
			var options = new EdiReaderWriterOptions(props.Dialect);

			switch (props.Dialect)
			{
				case "HL7":
					var hl7Settings = new HL7Settings();
					hl7Settings.SetOptions(options);
					break;
				case "Edifact":
					var edifactSettings = new EdifactSettings();
					edifactSettings.SetOptions(options);
					break;
				case "X12":
					var x12Settings = new X12Settings();
					x12Settings.SetOptions(options);
					break;
			}

			options.ElementSeparator = props.ElementDelimiter;
			return options;
		}
		
		private static EdiMetaProperties GetEDIFileMetaData(Match match)
		{
			var groups = match?.Groups;
			if (groups == null || groups.Count < 3)
				return null;

			var firstField = groups[1].Value;
			var props = new EdiMetaProperties();
			switch (firstField)
			{
				case "FHS":
				case "BHS":
				case "MSH":
					props.Dialect = "HL7";
					props.ElementDelimiter = groups[2].Value;
					break;
				case "UNA":
					// For UNA the element delimiter is the second separator character, not the
					// first.
					if (groups.Count == 4)
						props.ElementDelimiter = groups[3].Value;

					props.Dialect = "Edifact";
					break;
				case "UNB":
					props.Dialect = "Edifact";
					props.ElementDelimiter = groups[2].Value;
					break;
				case "ISA":
					props.Dialect = "X12";
					props.ElementDelimiter = groups[2].Value;
					break;
			}

			return props;
		}

		private static readonly Regex _WordRegex = new(@"(\w+)(\W)(\W?)", RegexOptions.Compiled);
	}
	
	
	public class EdiMetaProperties
	{
		public string Dialect { get; set; }
		public string Version { get; set; }
		public string MessageType { get; set; }
		public string ElementDelimiter { get; set; }
	}

#pragma warning restore CS1591
}
