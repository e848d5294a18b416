/*
 * Maps a model definition to XML for System.Xml.Serialization: the root element is Model in a
 * fixed namespace, and the nested classes mirror ModelDefinition member by member. Attributes
 * control only element names and namespaces; every other public read/write property is still
 * written and read as a child element named after the property. The types hold no logic, so the
 * XML layout is set entirely by these names, attributes and nesting.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer.Monarch;

/// <summary>
/// The root element must match both ElementName and Namespace for a document to deserialize, so
/// changing either changes which files can be read.
/// </summary>
[XmlRoot(ElementName = "Model", Namespace = "http://schemas.datawatch.com/2015/04/ReportDiscovery/Definitions")]
public class MonarchModelDefinition
{
    // ReSharper disable InconsistentNaming

    [XmlElement] public string Name { get; set; }

    [XmlElement] public string Description { get; set; }

    [XmlElement] public SettingsDefinition Settings { get; set; }

    /// <summary>
    /// The list is written as a Templates element with one ModelDefinition.TemplateDefinition child
    /// per entry; the item name comes from this attribute, not from the class name.
    /// </summary>
    [XmlArray("Templates")]
    [XmlArrayItem("ModelDefinition.TemplateDefinition")]
    public List<TemplateDefinition> Templates { get; set; }

    [XmlElement] public McrDefinition Mcr { get; set; }

    /// <summary>
    /// Fields use the same wrapping, with ModelDefinition.FieldDefinition as the item element name.
    /// </summary>
    [XmlArray("Fields")]
    [XmlArrayItem("ModelDefinition.FieldDefinition")]
    public List<FieldDefinition> Fields { get; set; }

    [XmlElement]
    public string Version { get; set; }

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor on each nested type; these rely on
    /// the implicit one, so adding a constructor with parameters requires adding a parameterless
    /// one too.
    /// </summary>
    public class TemplateDefinition
    {
        [XmlElement] public string Name { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        public string TemplateType { get; set; }

        public int TemplateNumber { get; set; }

        public int ClearedByTemplateNumber { get; set; }

        public int TrapLine { get; set; }

        public string Mask { get; set; }

        public string MaskNots { get; set; }

        /// <summary>
        /// The SampleLines wrapper element is bound to the serialization Arrays namespace rather
        /// than the model namespace, so documents must use that namespace for it to be read.
        /// </summary>
        [XmlArray(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public List<string> SampleLines { get; set; }

        public bool IsFloating { get; set; }

        public bool IsMulticolumn { get; set; }

        public bool IsRegex { get; set; }

        public string RegexPattern { get; set; }

        public string RegexOptions { get; set; }

        /// <summary>
        /// CharOrList binds its wrapper element to the same Arrays namespace.
        /// </summary>
        [XmlArray(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public List<string> CharOrList { get; set; }
    }

    public class McrDefinition
    {
        public int ColumnCount { get; set; }

        public int ColumnWidth { get; set; }

        public int Offset { get; set; }

        public int StartAfterTemplate { get; set; }

        public int StopBeforeTemplate { get; set; }
    }

    public class FieldDefinition
    {
        [XmlElement] public string Name { get; set; }

        public string Description { get; set; }

        public string Comment { get; set; }

        [XmlElement] public string FieldType { get; set; }

        public int Size { get; set; }

        public string DataType { get; set; }

        public bool Hidden { get; set; }

        public int FormatType { get; set; }

        public int Sequence { get; set; }

        public int DisplayLength { get; set; }

        public string Alignment { get; set; }

        public int DecimalPrecision { get; set; }

        [XmlElement] public ExtractionDefinition Extraction { get; set; }

        /// <summary>
        /// Only the Verify element itself is bound to this data contract namespace; its members
        /// keep their own mapping.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.datacontract.org/2004/07/Datawatch.ReportDiscovery.Engine.Definition")]
        public VerifyDefinition Verify { get; set; }

        public bool Ditto { get; set; }

        public class VerifyDefinition
        {
            /// <summary>
            /// A bare XmlElement keeps the property name as the element name, so OnLeft, OnRight
            /// and DataType appear under those names.
            /// </summary>
            [XmlElement] public bool OnLeft { get; set; }

            [XmlElement] public bool OnRight { get; set; }

            [XmlElement] public bool DataType { get; set; }
        }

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
    /// Shared by ReportFont and TableFont, so both fonts use the same four element names.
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
        /// Scalar settings map to elements of the same name; ForcedPageBreak, PdfProfile and
        /// XpsProfile become nested elements when set, and the two profiles share one element
        /// layout through RdcProfileDefinition.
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
        /// Adds no members, so as a type it serializes like FontDefinition.
        /// </summary>
        public class ReportFontDefinition : FontDefinition
        {
        }
    }

    // ReSharper restore InconsistentNaming
}
