/*
 * Describes one model as a tree of plain settable properties: a name, description and version, a
 * settings block, a list of templates, a list of fields and one Mcr block. The types carry no
 * logic and no serialization attributes, so they only hold values that other code fills in and
 * reads. Every member is an auto-property, so a new instance starts with null strings, lists and
 * nested objects, zero numbers and false flags until a caller assigns them. MonarchModelDefinition
 * repeats this same shape with XML mapping added.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer.Monarch;

public class ModelDefinition
{
    // ReSharper disable InconsistentNaming

    public string Name { get; set; }

    public string Description { get; set; }

    public SettingsDefinition Settings { get; set; }

    /// <summary>
    /// Templates and Fields start as null, so code that builds a definition must create each list
    /// before adding entries.
    /// </summary>
    public List<TemplateDefinition> Templates { get; set; }

    public McrDefinition Mcr { get; set; }

    public List<FieldDefinition> Fields { get; set; }

    public string Version { get; set; }

    /// <summary>
    /// Holds one template's data: a mask string with MaskNots, an optional regex pattern with its
    /// options kept as a string, sample lines, a character list and integer numbers that nothing
    /// here range-checks.
    /// </summary>
    public class TemplateDefinition
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public string TemplateType { get; set; }

        public int TemplateNumber { get; set; }

        public int ClearedByTemplateNumber { get; set; }

        public int TrapLine { get; set; }

        public string Mask { get; set; }

        public string MaskNots { get; set; }

        public List<string> SampleLines { get; set; }

        public bool IsFloating { get; set; }

        public bool IsMulticolumn { get; set; }

        public bool IsRegex { get; set; }

        public string RegexPattern { get; set; }

        public string RegexOptions { get; set; }

        public List<string> CharOrList { get; set; }
    }

    /// <summary>
    /// Five plain integers; nothing in this type validates them or links StartAfterTemplate and
    /// StopBeforeTemplate to entries in Templates.
    /// </summary>
    public class McrDefinition
    {
        public int ColumnCount { get; set; }

        public int ColumnWidth { get; set; }

        public int Offset { get; set; }

        public int StartAfterTemplate { get; set; }

        public int StopBeforeTemplate { get; set; }
    }

    /// <summary>
    /// Describes one field: display values such as size, precision, alignment, sequence and the
    /// hidden flag, plus nested Extraction and Verify objects that stay null until assigned.
    /// </summary>
    public class FieldDefinition
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public string FieldType { get; set; }

        public int Size { get; set; }

        public string DataType { get; set; }

        public bool Hidden { get; set; }

        public int FormatType { get; set; }

        public int Sequence { get; set; }

        public int DisplayLength { get; set; }

        public string Alignment { get; set; }

        public int DecimalPrecision { get; set; }

        public ExtractionDefinition Extraction { get; set; }

        public VerifyDefinition Verify { get; set; }

        public bool Ditto { get; set; }

        public class VerifyDefinition
        {
            public bool OnLeft { get; set; }

            public bool OnRight { get; set; }

            public bool DataType { get; set; }
        }

        /// <summary>
        /// Groups template number, line, offset and length with an optional regex group name and an
        /// optional Advanced block; nothing here checks that Offset or Length are non-negative.
        /// </summary>
        public class ExtractionDefinition
        {
            public int TemplateNumber { get; set; }

            public int Line { get; set; }

            public int Offset { get; set; }

            public int Length { get; set; }

            public string RegexGroup { get; set; }

            public AdvancedDefinition Advanced { get; set; }

            public class AdvancedDefinition
            {
                public string StartType { get; set; }

                public string StartString { get; set; }

                public string PreviousLineStartString { get; set; }

                public string CurrentLineStartString { get; set; }

                public string StopType { get; set; }

                public int StopCount { get; set; }

                public int EndFieldLineCount { get; set; }

                public int EndFieldCharCount { get; set; }

                public int EndFieldBlankCharCount { get; set; }
            }
        }
    }

    /// <summary>
    /// Used for both ReportFont and TableFont; Style is a free string, so any value is accepted.
    /// </summary>
    public class FontDefinition
    {
        public string Face { get; set; }

        public int Size { get; set; }

        public Color Color { get; set; }

        public string Style { get; set; }
    }

    public class SettingsDefinition
    {
        public InputDefinition Input { get; set; }

        public GridDefinition Grid { get; set; }

        public FontDefinition ReportFont { get; set; }

        public FontDefinition TableFont { get; set; }

        /// <summary>
        /// Gathers input options in one object: date handling, decimal and newline characters, page
        /// break handling, encoding and locale names, CJK fonts, trap options and two profiles.
        /// DecimalChar is a single char and NewLineByte a single byte, so multi-character values
        /// cannot be stored in them.
        /// </summary>
        public class InputDefinition
        {
            public string DatePattern { get; set; }

            public int FirstYearOfCentury { get; set; }

            public string DateTimeExtractionPattern { get; set; }

            public char DecimalChar { get; set; }

            public int FileLineType { get; set; }

            public byte NewLineByte { get; set; }

            public int NewLineLength { get; set; }

            public int LeadingChars { get; set; }

            public string PageBreakString { get; set; }

            public bool IgnoreFormFeeds { get; set; }

            public bool IgnoreControlChars { get; set; }

            public string InputEncoding { get; set; }

            public string InputLocale { get; set; }

            public string JapaneseFont { get; set; }

            public string SimplifiedChineseFont { get; set; }

            public string TraditionalChineseFont { get; set; }

            public int CjkDetectMode { get; set; }

            public bool CaseSensitiveTraps { get; set; }

            public string TrapCharType { get; set; }

            public bool AutoTrim { get; set; }

            public ForcedPageBreakDefinition ForcedPageBreak { get; set; }

            /// <summary>
            /// PdfProfile and XpsProfile share RdcProfileDefinition, so both profiles carry the
            /// same six settings, and like ForcedPageBreak they are null until set.
            /// </summary>
            public RdcProfileDefinition PdfProfile { get; set; }

            public RdcProfileDefinition XpsProfile { get; set; }

            public class ForcedPageBreakDefinition
            {
                public int MaxPageLines { get; set; }

                public int PageBreakLookAhead { get; set; }
            }

            public class RdcProfileDefinition
            {
                public int OutputPoints { get; set; }

                public bool FreeForm { get; set; }

                public bool FixedFont { get; set; }

                public bool SuppressLeftWhiteSpaces { get; set; }

                public int AutoCropLevel { get; set; }

                public string LibraryVersion { get; set; }
            }

            public int MinYear { get; set; }

            public int MaxYear { get; set; }
        }

        public class GridDefinition
        {
            public bool SuppressZeros { get; set; }

            public string NullValueString { get; set; }

            public int TableHeaderLines { get; set; }

            public int TableDataLines { get; set; }

            public int TableFreezeRows { get; set; }

            public int TableFreezeCols { get; set; }
        }

        /// <summary>
        /// Adds no members, so it carries exactly the four FontDefinition properties.
        /// </summary>
        public class ReportFontDefinition : FontDefinition
        {
        }
    }

    // ReSharper restore InconsistentNaming
}
