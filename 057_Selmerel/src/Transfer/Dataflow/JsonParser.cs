/*
 * Parses JSON text into records using a reader built from the item's JsonLayout, and writes a
 * record's first referenced object back as JSON. Parsing fills either one referenced object or the
 * output's first child collection, depending on whether the item expects multiple records. The
 * reader is created in OnInitialize, so initialization must happen before any text is parsed.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    internal class JsonParser : RecordParserBase
    {
        /// <summary>
        /// Created in OnInitialize; it stays null until then.
        /// </summary>
        JsonStringRecordReader JsonReader;

        public JsonParser(DataflowItemDataJsonParser parser, IFlowRuntimeContext context) : base(parser, context)
        {
        }

        private bool IsCombineAndBuild => Parser.TextOperationType == TextOperationType.Build &&
                       Parser.BuildOperationType == BuildOperationType.BuildAllRecordsInASingleOutput;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            JsonReader = new JsonStringRecordReader(Parser.Layout as JsonLayout);
            JsonReader.Initialize();
        }

        protected override void AddParsedRecords(string textToParse, RecordObject output)
        {
            // A layout with no children, fields or referenced layouts has nothing to map, so the
            // text is not parsed at all.
            if (!hasDesendents(Parser.Layout))
            {
                return;
            }

            try
            {
                var document = JsonReader.Parse(textToParse);

                if(!Parser.IsMultipleRecords)
                {
                    // In single-record mode the first element of the first child collection is
                    // used when there is one; otherwise the whole parsed document becomes the
                    // output object.
                    RecordObject obj = document.Children.Count() > 0 && document.Children[0].Count > 0 ? (RecordObject)document.Children[0][0] : document;
                    output.SetReferenced(obj, 0);
                }
                else
                {
                    // A document without child collections adds no records in multiple-record
                    // mode.
                    if (document.Children.Count() == 0)
                    {
                        return;
                    }

                    for (var r = 0; r < document.Children[0].Count; r++)
                    {
                        // Each parsed record is appended to the output's first child collection in
                        // document order.
                        output.Children[0].Add(document.Children[0][r]);
                    }
                 }
            }
            catch (XmlDataReaderException)
            {
                // Reader errors are swallowed only while previewing, so a preview still shows
                // partial results; in a real run they propagate.
                if (!Context.IsPreviewing)
                {
                    throw;
                }
            }
        }

        private bool hasDesendents(BaseLayout layout)
        {
            if (layout.Children.Count == 0 && layout.Fields.Count == 0 && layout.Referenced.Count == 0)
            {
                return false;
            }
            return true;
        }

        protected override string Build(RecordObject record)
        {
            JsonDataWriter jsonWriter = new JsonDataWriter(false, true);

            // Only the record's first referenced object is written, not the record itself.
            return jsonWriter.Write(record.GetReferenced(0));
        }
    }
}
