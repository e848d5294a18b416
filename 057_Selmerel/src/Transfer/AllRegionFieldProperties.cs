/*
 * Holds an editable, flat copy of one ReportLayoutField's settings. The constructor reads every
 * setting from a field, callers change the public properties, and SetAllProperties writes them all
 * onto a field, which may be the same one or another. No reference to the source field is kept, so
 * edits reach a field only when SetAllProperties is called. Two settings travel under different
 * names here: CaseSenstitiveMatch maps to CaseSensitiveMatch and RemoveWhiteSpaces maps to
 * RemoveAllwhiteSpaces. The Description attributes only attach explanatory text through
 * System.ComponentModel and do not affect the copying.
 */
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class AllRegionFieldProperties
{
	/// <summary>
	/// The initializers on this and the next property run before the constructor body, which
	/// overwrites both from the field, so these defaults never reach a constructed instance.
	/// </summary>
	public bool CaseSenstitiveMatch { get; set; } = true;
	public string SpecificCharactersToBeRemoved { get; set; } = string.Empty;

	/// <summary>
	/// Copies each setting from field into the matching property; field is dereferenced at once, so
	/// a null field throws NullReferenceException before any property is set.
	/// </summary>
	public AllRegionFieldProperties(ReportLayoutField field)
	{
		Name = field.Name;
		DataType = field.DataType;
		CompositeType = field.CompositeType;
		DefaultValueIfNull = field.DefaultValueIfNull;
		PositionType = field.PositionType;
		// The field's CaseSensitiveMatch lands in the differently spelled CaseSenstitiveMatch;
		// SetAllProperties reverses this mapping.
		CaseSenstitiveMatch = field.CaseSensitiveMatch;
		RegularExpressionMatch = field.RegularExpressionMatch;
		PrecedingString = field.PrecedingString;
		StartColumn = field.StartColumn;
		StartLine = field.StartLine;
		LineCount = field.LineCount;
		VerticalSizeType = field.VerticalSizeType;
		LengthType = field.LengthType;
		Length = field.Length;
		FieldSucceedingString = field.FieldSucceedingString;
		Format = field.Format;
		ValueIfNull = field.ValueIfNull;
		RemoveTextQualifier = field.RemoveTextQualifier;
		RemoveExtraSpacesInsideText = field.RemoveExtraSpacesInsideText;
		Expression = field.Expression;
		RemoveTrailingSpaces = field.RemoveTrailingSpaces;
		RemoveLeadingSpaces = field.RemoveLeadingSpaces;
		RemovePunctuations = field.RemovePunctuations;
		// RemoveAllwhiteSpaces on the field is exposed here as RemoveWhiteSpaces.
		RemoveWhiteSpaces = field.RemoveAllwhiteSpaces;
		SpecificCharactersToBeRemoved = field.SpecificCharactersToBeRemoved;
		IgnoreFieldVerificationLeft = field.IgnoreFieldVerificationLeft;
		IgnoreFieldVerificationRight = field.IgnoreFieldVerificationRight;

	}

	[Description("Name of the field")]
	public string Name { get; set; }

	public DataType DataType { get; set; }

	public CompositeDataType CompositeType { get; set; }

	/// <summary>
	/// Kept alongside ValueIfNull; the two are copied independently and neither is derived from the
	/// other here.
	/// </summary>
	public string DefaultValueIfNull { get; set; }

	[Description("Length of the field")]
	public long Length { get; set; }

	[Description("Describes the position type of the field")]
	public FieldPositionType PositionType { get; set; }

	public string PrecedingString { get; set; }

	public bool RegularExpressionMatch { get; set; }

	[Description("Start line for the field")]
	public int StartLine { get; set; }

	[Description("Start column for the field")]
	public int StartColumn { get; set; }

	[Description("Line count for the field, if it spans more than one lines")]
	public int LineCount { get; set; }

	[Description("Vertical size type")]
	public FieldVerticalSizeType VerticalSizeType { get; set; }

	[Description("Length type")]
	public FieldLengthType LengthType { get; set; }

	[Description("Field succeeding  string")]
	public string FieldSucceedingString { get; set; }

	[Description("Format for reading the field")]
	public string Format { get; set; }

	[Description("Value to be assigned to this field if null value is found in the data")]
	public FieldValueIfNullType ValueIfNull { get; set; }

	[Description("Indicates if the text qualifiers need to be removed")]
	public bool RemoveTextQualifier { get; set; }

	[Description("Indicates if the extra spaces inside the text need to be removed")]
	public bool RemoveExtraSpacesInsideText { get; set; }

	[Description("Indicates if the leading spaces need to be removed")]
	public bool RemoveLeadingSpaces { get; set; }

	[Description("Indicates if the punctuations need to be removed")]
	public bool RemovePunctuations { get; set; }

	[Description("Indicates if spaces need to be removed")]
	public bool RemoveWhiteSpaces { get; set; }

	[Description("Indicates if the trailing spaces need to be removed")]
	public bool RemoveTrailingSpaces { get; set; }

	public string Expression { get; set; }

	[Description("Indicates if verification errors on left boundary of the field need to be ignored")]
	public bool IgnoreFieldVerificationLeft { get; set; }

	[Description("Indicates if verification errors on right boundary of the field need to be ignored")]
	public bool IgnoreFieldVerificationRight { get; set; }

	/// <summary>
	/// Writes every property back onto destination, the exact inverse of the constructor, so
	/// constructing from field A and calling this on field B copies all of A's settings to B. A
	/// null destination throws on the first assignment, leaving nothing written.
	/// </summary>
	public void SetAllProperties(ReportLayoutField destination)
	{

		destination.Name = Name;
		destination.DataType = DataType;
		destination.CompositeType = CompositeType;
		destination.DefaultValueIfNull = DefaultValueIfNull;
		destination.PositionType = PositionType;
		destination.PrecedingString = PrecedingString;
		destination.CaseSensitiveMatch = CaseSenstitiveMatch;
		destination.RegularExpressionMatch = RegularExpressionMatch;
		destination.StartColumn = StartColumn;
		destination.StartLine = StartLine;
		destination.LineCount = LineCount;
		destination.VerticalSizeType = VerticalSizeType;
		destination.LengthType = LengthType;
		destination.Length = Length;
		destination.FieldSucceedingString = FieldSucceedingString;
		destination.Format = Format;
		destination.ValueIfNull = ValueIfNull;
		destination.RemoveTextQualifier = RemoveTextQualifier;
		destination.RemoveExtraSpacesInsideText = RemoveExtraSpacesInsideText;
		destination.Expression = Expression;
		destination.RemoveLeadingSpaces = RemoveLeadingSpaces;
		destination.RemoveTrailingSpaces = RemoveTrailingSpaces;
		destination.RemovePunctuations = RemovePunctuations;
		// RemoveWhiteSpaces goes back to the field's RemoveAllwhiteSpaces, matching the
		// constructor.
		destination.RemoveAllwhiteSpaces = RemoveWhiteSpaces;
		destination.SpecificCharactersToBeRemoved = SpecificCharactersToBeRemoved;
		destination.IgnoreFieldVerificationLeft = IgnoreFieldVerificationLeft;
		destination.IgnoreFieldVerificationRight = IgnoreFieldVerificationRight;
	}
}
