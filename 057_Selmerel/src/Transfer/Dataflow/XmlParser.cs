/*
 * Processor for XML items. At initialization it creates a string reader from the item's XmlLayout,
 * and that reader parses each text into one record. Building writes referenced record 0 back to an
 * XML string using the same layout.
 */
namespace Selmerel.Transfer.Dataflow
{
    internal class XmlParser : RecordParserBase
    {
        private XmlStringRecordReader XmlReader;
        private bool IsCombineAndBuild => Parser.TextOperationType == TextOperationType.Build && Parser.BuildOperationType == BuildOperationType.BuildAllRecordsInASingleOutput;

        public XmlParser(DataflowItemDataXmlParser parser, IFlowRuntimeContext context) : base(parser, context)
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            XmlReader = new((XmlLayout)Parser.Layout);
            XmlReader.Initialize();
        }

        /// <summary>
        /// The whole text yields one record stored as referenced entry 0; IsMultipleRecords is not
        /// consulted here.
        /// </summary>
        protected override void AddParsedRecords(string textToParse, RecordObject output)
        {
            var parsed = XmlReader.Parse(textToParse);
            output.SetReferenced(parsed, 0);
        }

        protected override string Build(RecordObject record)
        {
            return XmlRecordWriter.WriteXmlToString(record.GetReferenced(0) as RecordObject, (XmlLayout)Parser.Layout);
        }
    }
}
