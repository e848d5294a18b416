/*
 * Models one node of the tree built from extracted document JSON, holding a label, a value, and
 * their positions in the report text. Fields, Children and Referenced each filter Items by rule:
 * childless items, array items, and non-array items that have children. An empty array item
 * appears in both Fields and Children. The ReportLayoutField constructor and CreateField map the
 * same members in both directions, so a layout field can be turned into a node and back.
 */
namespace Selmerel.Transfer;

using System;
using System.Collections.Generic;
using Selmerel.Core;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Represents a structured item extracted from unstructured document text,
/// forming a tree hierarchy for fields, objects and arrays.
/// </summary>
[DebuggerDisplay(
	"{Name}({MemberType}), Value={Value} ({ValuePosition})"
)]
public class DocumentItem : NamedBase
{
	public TextPosition LabelPosition = new();
	public TextPosition ValuePosition = new();

	public List<DocumentItem> Items { get; set; } = new();

	/// <summary>
	/// This looks only at child count, so an array item with no children still counts as a field.
	/// </summary>
	public bool IsField => Items.Count == 0;

	/// <summary>
	/// Arrays are excluded even when they have children, which matches the Referenced filter below.
	/// </summary>
	public bool IsReferenced => Items.Count > 0 && !IsArray;

	public string Value { get; set; }

	public string Label { get; set; }

	public bool IsTextArray { get; set; }


	public bool IsArray { get; set; }

	public int ValueLineCount { get; set; }

	public int LargestEnd { get; set; }

	public Alignment Alignment { get; set; }


	public bool? IsGrid { get; set; }

	public string GridPattern { get; set; }

	public bool FollowsLabelPattern { get; set; }

	public string MemberType
	{
		get
		{
			// IsArray is checked first, so an array that has children reports "Array" rather than
			// "Object".
			if (IsArray) return "Array";
			if (Items.Count > 0) return "Object";
			return "Field";
		}
	}

	public DocumentItem[] Fields =>
		Items.Where(item => item.Items.Count == 0).ToArray();

	public DocumentItem[] Children =>
		Items.Where(item => item.IsArray).ToArray();

	public DocumentItem[] Referenced =>
		Items.Where(item => item.Items.Count > 0 && !item.IsArray).ToArray();

	public DocumentItem[] CombinedFields { get; set; } = [];

    public DocumentItem()
    {
    }

	public DocumentItem(ReportLayoutField field)
	{
		Name = field.Name;
		Label = field.FieldLabel;
		Value = field.DefaultValue;

		ValuePosition = new TextPosition(field.StartLine, field.StartColumn, 0);

		ValueLineCount = field.LineCount;

		
		Alignment = field.Alignment;
		ValueLineCount = field.LineCount;
	}


	public ReportLayoutField CreateField() => CreateField(this);

	private static ReportLayoutField CreateField(DocumentItem item)
	{
		// When Value is null, the length falls back to the value span: LargestEnd 30 and column 12
		// give 18. An empty Value gives 0 and does not fall back.
		var newField = new ReportLayoutField
					   {
						   Name = Common.MakeValidName(item.Name),
						   FieldLabel = item.Label,
						   Description = item.Label,
						   DataType = DataType.String,
						   DefaultValue = item.Value,
						   StartLine = item.ValuePosition.Line,
						   StartColumn = item.ValuePosition.Column,
						   LineCount = item.ValueLineCount,
						   Length = item.Value?.Length ?? item.LargestEnd - item.ValuePosition.Column,
						   DocumentItem = item,
						   Alignment = item.Alignment
					   };

		// Label-anchored fields are located by a regex of the label followed by whitespace; the
		// label is escaped, so regex metacharacters in it match literally.
		if (item.FollowsLabelPattern)
		{
			newField.PositionType = FieldPositionType.FollowsStringInCurrentLine;
			newField.RegularExpressionMatch = true;
			newField.PrecedingString = Regex.Escape(item.Label ?? string.Empty) + "\\s+";
		}

		// A multi-line value, by count or by an embedded newline, is sized downward until a blank
		// row.
		if (newField.LineCount > 1 || item.Value?.Contains('\n') == true)
		{
			newField.VerticalSizeType = FieldVerticalSizeType.TillBlankRow;
		}

		return newField;
	}
}
