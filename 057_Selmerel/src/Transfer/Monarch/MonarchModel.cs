/*
 * Mirrors the Monarch model XML as plain classes for XmlSerializer, so an .xmod file deserializes
 * straight into model, which MonarchConverter then reads. Public fields and properties map to
 * child elements of the same name, and members marked XmlAttribute map to attributes. XmlElement
 * on an array or list writes its items as repeated elements with no wrapper. The converter reads
 * templates, fields, the input settings and each field's input and formula; the summary, filter
 * and page setup classes describe the rest of the file.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Monarch;

public class Measure
{
	public string name { get; set; }

	public string title { get; set; }

	public int display_length { get; set; }

	public bool hide { get; set; }

	public Sort sort { get; set; }

	public Color color { get; set; }

	public Calculation calculation { get; set; }
}

public class measure_calculation
{
	public string expression;
}

/// <summary>
/// Root of a deserialized .xmod file; ConvertToModel builds the same shape by hand for .dpws input,
/// filling only templates, fields and settings.
/// </summary>
public class model
{
	public string author;

	public string description;

	public export export;

	public List<table_field> fields;

	public List<filter> filters;

	public List<function> functions;

	public settings settings;

	public List<Summary> summaries;

	public List<template> templates;
}

public class Filter
{
	[XmlAttribute]
	public bool @default { get; set; }

	[XmlAttribute]
	public string name { get; set; }
}

public class Export
{
	public int size { get; set; }

	public bool portrait { get; set; }
}

public class model_input
{
	public string active_patterns;

	public bool case_sensitive_traps;

	public string date_pattern;

	public string decimal_char;

	public int first_year_of_century;

	public bool ignore_ctrl_chars;

	public bool ignore_form_feeds;

	public bool input_ascii;

	public string leading_chars;

	public pdf_profile pdf_profile;
}

public class Options
{
	public bool gridlines { get; set; }

	public bool column_titles { get; set; }

	public bool row_numbers { get; set; }

	public bool repeat { get; set; }
}

public class PageSetup
{
	[XmlAttribute]
	public bool portrait { get; set; }

	public Header header { get; set; }

	public Footer footer { get; set; }

	public Margins margins { get; set; }

	public Options options { get; set; }

	public Export export { get; set; }
}

public class parameter
{
	public string expression;

	/// <summary>
	/// XmlText makes name the element's text content, while type is an attribute and expression a
	/// child element.
	/// </summary>
	[XmlText]
	public string name;

	[XmlAttribute]
	public string type;
}

public class pdf_profile
{
	[XmlAttribute]
	public bool fixed_font;

	[XmlAttribute]
	public bool free_form;

	/// <summary>
	/// output_points becomes the document's PDF scaling factor during conversion.
	/// </summary>
	[XmlAttribute]
	public int output_points;
}

public class sample
{
	/// <summary>
	/// Each sample line is a repeated line element, and their count sets the region's LineCount.
	/// </summary>
	[XmlElement("line")]
	public string[] line;
}

public class settings
{
	public grid grid;

	public model_input input;
}

public class Sort
{
	[XmlAttribute]
	public string direction { get; set; }

	public SortBySelf sort_by_self { get; set; }
}

public class SortBySelf
{
	[XmlAttribute]
	public bool list_position { get; set; }

	[XmlAttribute]
	public bool interval_expansion { get; set; }
}

public class start
{
	[XmlAttribute]
	public string @string;

	[XmlAttribute]
	public string type;
}

public class State
{
	[XmlAttribute]
	public int drill { get; set; }

	[XmlAttribute]
	public bool show_items { get; set; }

	[XmlAttribute]
	public int header_lines { get; set; }

	[XmlAttribute]
	public int data_lines { get; set; }

	[XmlAttribute]
	public int active_measure_index { get; set; }

	[XmlAttribute]
	public string show_across_measures { get; set; }
}

public class stop
{
	[XmlAttribute]
	public int count;

	[XmlAttribute]
	public string type;
}

/// <summary>
/// XmlRoot names the element summary when a Summary is serialized on its own, and key items repeat
/// without a wrapper element.
/// </summary>
[XmlRoot("summary")]
public class Summary
{
	public string name { get; set; }

	public string comment { get; set; }

	public Font font { get; set; }

	public Freeze freeze { get; set; }

	public Color color { get; set; }

	public Filter filter { get; set; }

	public Total total { get; set; }

	public State state { get; set; }

	public PageSetup page_setup { get; set; }

	[XmlElement("key")]
	public List<Key> key { get; set; }

	public Measure measure { get; set; }
}

public class summary_filter
{
	[XmlAttribute]
	public bool @default;

	[XmlAttribute]
	public string name;
}

public class summary_key
{
	public int display_length;

	public string name;

	public string title;
}

public class summary_measure
{
	public measure_calculation calculation;

	public int display_length;

	public string title;
}

public class summary_sort
{
	[XmlAttribute]
	public string direction;
}

public class summary_total
{
	[XmlAttribute]
	public bool apply_style_across;

	[XmlAttribute]
	public int blank_lines_before;

	[XmlAttribute]
	public bool insert;

	[XmlAttribute]
	public string label;
}

public class table
{
	[XmlAttribute]
	public int data_lines;

	[XmlAttribute]
	public int header_lines;
}

[System.Diagnostics.DebuggerDisplay("{name}")]
public class table_field
{
	public string alignment;
	public int @decimal;
	public int display_length;
	public string format_type;
	public formula_field formula_field;
	public field_input input;
	public string name;
	public int sequence;
	public int size;
	public string type;
}

[System.Diagnostics.DebuggerDisplay("{name}")]
public class template
{
	/// <summary>
	/// number selects the region kind (0 header, 10 footer, 11 detail, any other append), trap_line
	/// counts from 1, and mask becomes the line pattern text.
	/// </summary>
	public bool is_float;

	public bool is_multicolumn;

	public string mask;

	public string name;

	public int number;

	public sample sample;

	public int trap_line;
}

public class text
{
	[XmlAttribute]
	public string character_set;

	public delimited delimited;

	[XmlAttribute]
	public bool eof;

	[XmlAttribute]
	public bool names_row;

	[XmlAttribute]
	public bool pad_with_zeros;

	[XmlAttribute]
	public bool spacing;
}

public class Title : Default
{
}

public class Total : Default
{
}
