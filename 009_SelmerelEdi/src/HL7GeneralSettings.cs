/*
 * Holds the HL7 delimiters and copies them into reader/writer options. The defaults are | between
 * fields, ^ between components, & between subcomponents, ~ between repetitions, a backslash as the
 * escape character and CR LF after each segment.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class HL7GeneralSettings
	{
		public string ElementSeparator { get; set; } = "|";

		[TypeConverter(typeof(SegmentTerminatorConverter))]
		public string SegmentTerminator { get; set; } = "\r\n";

		public string ComponentSeparator { get; set; } = "^";
		public string FieldRepetitionSeparator { get; set; } = "~";
		public string SubComponentSeparator { get; set; } = "&";
		public string EscapeCharacter { get; set; } = "\\";

		internal void SetOptions(EdiReaderWriterOptions options)
		{
			options.ElementSeparator = ElementSeparator;
			options.SegmentTerminator = SegmentTerminator;
			options.ComponentSeparator = ComponentSeparator;
			options.RepetitionSeparator = FieldRepetitionSeparator;
			// The escape character is stored in the options as the release indicator.
			options.ReleaseIndicator = EscapeCharacter;
			// Set after the main separators; the order does not matter because each option is an
			// independent assignment.
			options.SubComponentSeparator = SubComponentSeparator;
		}

		public override string ToString()
		{
			return string.Empty;
		}
	}
}
