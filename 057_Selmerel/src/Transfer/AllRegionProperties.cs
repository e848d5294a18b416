/*
 * Holds an editable, flat copy of a ReportLayout region's settings, gathered from the layout
 * itself, its Pattern and its autoLayoutFields. SetAllProperties writes them back, but only
 * RegionContainsHeader among the autoLayoutFields values returns; HeaderSpanOver, TableNumber and
 * StartingLineNumber are read in and never written out, so changes to them stay in this object.
 */
using System.ComponentModel;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer;

public class AllRegionProperties
{
	/// <summary>
	/// The constructor always replaces this default with source.autoLayoutFields.HeaderSpanOver.
	/// </summary>
	public int HeaderSpanOver { get; set; } = 1;

	/// <summary>
	/// source, source.Pattern and source.autoLayoutFields are all dereferenced, so each must be
	/// non-null.
	/// </summary>
	public AllRegionProperties(ReportLayout source)
	{
		Name = source.Name;
		ApplyPatternToLine = source.Pattern.ApplyToLine;
		LineCount = source.LineCount;
		EndType = source.EndType;
		RegionType = source.RegionType;
		EndType = source.EndType;
		patternRegionEnd = source.patternRegionEnd;
		IsFloatingPattern = source.Pattern.IsFloatingPattern;
		FloatFields = source.Pattern.FloatFields;
		IsOverlappedContainer = source.IsOverlappedContainer;
		IsContainer = source.IsContainer;
		IsRegularExpression = source.Pattern.IsRegEx;
		CaseSensitive = source.Pattern.IsCaseSensitiveMatch;
		HeaderSpanOver = source.autoLayoutFields.HeaderSpanOver;
		RegionContainsHeader = source.autoLayoutFields.RegionContainsHeader;
		TableNumber = source.autoLayoutFields.RegionNumber;
		StartingLineNumber = source.autoLayoutFields.StartingLineNumber;
	}

	[Description("Name of the region")]
	public string Name { get; set; }

	[Description("Number of lines covered by the region")]
	public int LineCount { get; set; }

	/// <summary>
	/// Copied as a plain string in both directions; nothing here checks it against EndType.
	/// </summary>
	public string patternRegionEnd { get; set; }

	[Description("Apply pattern to identify the region at this line number")]
	public int ApplyPatternToLine { get; set; }

	[Description("Describes how the region ends")]
	public RegionEndType EndType { get; set; }

	/// <summary>
	/// Hidden from property browsers by Browsable(false), yet still copied in both directions.
	/// </summary>
	[Browsable(false)]
	public RegionType RegionType { get; set; }

	public bool IsFloatingPattern { get; set; }

	public bool FloatFields { get; set; }

	public bool IsRegularExpression { get; set; }

	[Description(
		"Indicates whether this region is an overlapped container region. Use this when you want to define a container object which does not consume the lines.")]
	public bool IsOverlappedContainer { get; set; }

	public bool IsContainer { get; set; }

	public bool CaseSensitive { get; set; }

	public bool RegionContainsHeader { get; set; }

	public int TableNumber { get; set; }

	public int StartingLineNumber { get; set; }

	public void SetAllProperties(ReportLayout destination)
	{
		destination.Name = Name;
		// Pattern is updated in place rather than replaced; the IsFloatingPattern and IsRegEx
		// setters below each rebuild its matching structures from the current pattern text.
		destination.Pattern.ApplyToLine = ApplyPatternToLine;
		destination.LineCount = LineCount;
		destination.EndType = EndType;
		destination.patternRegionEnd = patternRegionEnd;
		destination.RegionType = RegionType;
		destination.EndType = EndType;
		destination.Pattern.IsFloatingPattern = IsFloatingPattern;
		destination.Pattern.FloatFields = FloatFields;
		destination.IsContainer = IsContainer;
		destination.IsOverlappedContainer = IsOverlappedContainer;
		destination.Pattern.IsRegEx = IsRegularExpression;
		destination.Pattern.IsCaseSensitiveMatch = CaseSensitive;
		destination.autoLayoutFields.RegionContainsHeader = RegionContainsHeader;
	}
}
