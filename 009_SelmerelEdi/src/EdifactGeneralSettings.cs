/*
 * Holds the three EDIFACT delimiters, defaulting to + between elements, : between components and '
 * after segments, and copies them into reader/writer options. ToString is empty, so the expandable
 * row shows no summary text.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class EdifactGeneralSettings
	{
		public string ElementSeparator { get; set; } = "+";
		[TypeConverter(typeof(SegmentTerminatorConverter))]
		public string SegmentTerminator { get; set; } = "'";
		public string ComponentSeparator { get; set; } = ":";

		internal void SetOptions(EdiReaderWriterOptions options)
		{
			options.ElementSeparator = ElementSeparator;
			options.SegmentTerminator = SegmentTerminator;
			options.ComponentSeparator = ComponentSeparator;
		}

		public override string ToString()
		{
			return string.Empty;
		}
		
	}
}
