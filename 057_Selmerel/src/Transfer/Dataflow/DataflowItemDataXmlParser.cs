/*
 * Configures the XML parser item: its Layout is an XmlLayout whose writer reads its schema from a
 * file. IsJson and XsdFilePath read and write that layout's options directly, and CreateProcessor
 * hands the item to the XmlParser processor.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("XmlParser")]
    [PreviousType(typeof(DataflowItemDataXmlParser), typeof(ParserConverter5To6), ForceConversion = true)]
    public class DataflowItemDataXmlParser : DataflowItemDataParserTree, ISupportsEditXsd
    {
        public string EncodingName { get; set; } = "utf-8";

        public DataflowItemDataXmlParser() : base()
        {
            // Replaces the inherited Layout before the cast below; the XmlLayout property would
            // throw an InvalidCastException if Layout held another type.
            Layout = new XmlLayout();
            ((XmlLayout)Layout).WriterOptions.SchemaOption = SchemaOption.ReadFromSchemaFile;
        }

        public override TextOperationType TextOperationType => TextOperationType.Parse;

        [XmlIgnore, Parameterize(24)]
        public bool IsJson
        {
            get { return XmlLayout.IsJson; }
            set { XmlLayout.IsJson = value; }
        }

        [XmlIgnore]
        public XmlLayout XmlLayout => (XmlLayout)Layout;

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new XmlParser(this, context);
        }

        [Parameterize("XsdFilePath")]
        public string XsdFilePath
        {
            get => XmlLayout.ReaderOptions.XmlSchemaFilePath.UncPath;
            set => XmlLayout.ReaderOptions.XmlSchemaFilePath.SetPath(value, true);
        }

        /// <summary>
        /// Fixed to false, overriding the base rule that depends on IsMultipleRecords or
        /// BuildOperationType.
        /// </summary>
        public override bool IsSingleProcessor => false;
    }
}
