/*
 * Plain data classes that XmlSerializer maps to and from XML. Members marked [XmlAttribute] become
 * attributes, [XmlText] becomes the element's text, and every other public field or property
 * becomes a child element named after the member. The classes nest into trees, such as Key holding
 * sort, color, matching and display settings, Color holding default, title and total colours, and
 * external_lookup holding a db_import, delimiter options and link columns. No class has behaviour,
 * and an absent element or attribute leaves the member at null, zero or false.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Monarch
{
    /// <summary>
    /// Has no members, so an &lt;all&gt; element carries nothing but its presence: Matching.all is
    /// non-null after deserialization only when the element appears.
    /// </summary>
    public class All
    {
    }

    public class Calculation
    {
        public string expression { get; set; }
        public Custom custom { get; set; }
    }

    public class category
    {
        /// <summary>
        /// Binds the element's inner text, so &lt;category&gt;x&lt;/category&gt; gives Text "x"
        /// rather than a child element.
        /// </summary>
        [XmlText]
        public string Text { get; set; }
    }

    public class Color
    {
        /// <summary>
        /// The property is named Default, but the attribute fixes the element name to lowercase
        /// "default", unlike title and total, which take their property names.
        /// </summary>
        [XmlElement("default")]
        public Default Default { get; set; }
        public Title title { get; set; }
        public Total total { get; set; }
    }

    public class Custom
    {
        [XmlAttribute]
        public int format_type { get; set; }
        /// <summary>
        /// The verbatim identifier lets the keyword serve as a member name, and the attribute is
        /// read and written as "decimal".
        /// </summary>
        [XmlAttribute]
        public int @decimal { get; set; }
        [XmlAttribute]
        public string alignment { get; set; }
    }

    public class database
    {
        /// <summary>
        /// Public fields serialize the same way as properties, as a &lt;summary&gt; child element.
        /// </summary>
        public Dbsummary summary;
    }

    public class Dbsummary
    {
        [XmlAttribute]
        public bool names_from_fields;
    }

    public class db_import
    {
        public string data_base;

        public string data_source;

        public string db_table;

        public string db_version;

        /// <summary>
        /// Typed as external_lookup_delimited, so the &lt;delimited&gt; element here carries that
        /// class's attributes, not those of the class named delimited.
        /// </summary>
        public external_lookup_delimited delimited;

        public string filter_expression;

        [XmlAttribute]
        public int index;

        [XmlAttribute]
        public bool replace_nulls;
    }

    public class Default
    {
        [XmlAttribute]
        public string text_rgb_color { get; set; }
        [XmlAttribute]
        public string fill_rgb_color { get; set; }
        [XmlAttribute]
        public string pattern_rgb_color { get; set; }
        [XmlAttribute]
        public string style { get; set; }
        [XmlAttribute]
        public int pattern { get; set; }
    }

    public class delimited
    {
        [XmlAttribute]
        public string character;

        [XmlAttribute]
        public bool names_row_quotes;

        [XmlAttribute]
        public bool quoted;
    }

    public class Display
    {
        /// <summary>
        /// Only across is an attribute; the other four flags are child elements whose text must
        /// parse as xs:boolean.
        /// </summary>
        [XmlAttribute]
        public bool across { get; set; }
        public bool suppress_duplicates { get; set; }
        public bool hide_across_total { get; set; }
        public bool blank_line { get; set; }
        public bool page_break { get; set; }
    }

    public class excel
    {
        [XmlAttribute]
        public bool apply_formatting;
    }

    public class export
    {
        public database database;

        /// <summary>
        /// A bool element that defaults to false when absent.
        /// </summary>
        public bool dbf_field_naming;
    }

    public class external_lookup
    {
        public db_import db_import;

        public external_lookup_delimited delimited;

        public link_columns link_columns;

        public string name;
    }

    public class external_lookup_delimited
    {
        [XmlAttribute]
        public string character;

        [XmlAttribute]
        public bool embedded_line_breaks;

        [XmlAttribute]
        public bool input_ascii;

        [XmlAttribute]
        public bool names_row;

        /// <summary>
        /// Integer attribute; a value that does not parse as an integer makes deserialization fail.
        /// </summary>
        [XmlAttribute]
        public int skip_at_start;

        [XmlAttribute]
        public string text_qualifier;
    }

    public class field_input
    {
        public bool ditto;

        public int length;

        public int level;

        public int line;

        public line_advanced line_advanced;

        public int offset;
    }

    public class filter
    {
        /// <summary>
        /// Both expressions are plain string child elements, and either may be absent (null).
        /// </summary>
        public string compound_expression;
        public string filter_expression;

        public string name;

        public string short_name;

        [XmlAttribute]
        public string type;
    }

    public class Font
    {
        [XmlAttribute]
        public string face { get; set; }
        [XmlAttribute]
        public int size { get; set; }
        [XmlAttribute]
        public string color { get; set; }
        [XmlAttribute]
        public string style { get; set; }
    }

    public class Footer
    {
        public string text { get; set; }
    }

    public class force_break
    {
        [XmlAttribute]
        public int max_page_lines;
    }

    public class form
    {
        [XmlAttribute]
        public string type;
    }

    public class formula_field
    {
        public string expression;
    }

    public class Freeze
    {
        [XmlAttribute]
        public int cols { get; set; }
        [XmlAttribute]
        public int rows { get; set; }
    }

    public class function
    {
        public string description;

        public string name;

        /// <summary>
        /// Initialized so the list is never null after construction; XmlSerializer fills it from a
        /// &lt;categories&gt; wrapper whose items are named after the type, &lt;category&gt;.
        /// </summary>
        public List<category> categories = new List<category>();

        /// <summary>
        /// Serialized the same way as categories, as a &lt;forms&gt; wrapper holding &lt;form&gt;
        /// items.
        /// </summary>
        public List<form> forms = new List<form>();
    }

    public class grid
    {
        /// <summary>
        /// Both grid settings are attributes, while the nested table is a child element.
        /// </summary>
        [XmlAttribute]
        public string null_as;

        [XmlAttribute]
        public bool suppress_zero;

        public table table;
    }

    public class Header
    {
        public string text { get; set; }
    }

    public class Key
    {
        public string name { get; set; }
        public string title { get; set; }
        /// <summary>
        /// Child elements with numeric and boolean text; when absent, display_length stays 0 and
        /// hide stays false.
        /// </summary>
        public int display_length { get; set; }
        public bool hide { get; set; }
        public Sort sort { get; set; }
        public Color color { get; set; }
        public Matching matching { get; set; }
        public Display display { get; set; }
    }

    public class line_advanced
    {
        public start start;

        public stop stop;
    }

    public class link_columns
    {
        public string sv;

        public string tv;
    }

    public class Margins
    {
        /// <summary>
        /// The four margins are integer attributes, each 0 when missing.
        /// </summary>
        [XmlAttribute]
        public int top { get; set; }
        [XmlAttribute]
        public int bottom { get; set; }
        [XmlAttribute]
        public int left { get; set; }
        [XmlAttribute]
        public int right { get; set; }
    }

    public class Matching
    {
        public All all { get; set; }
    }
}
