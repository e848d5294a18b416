/*
 * Reads fixed-width text into records through a FixedReader and writes a record back as
 * fixed-width text. The item's record delimiter, when set, is written into the layout's reader
 * options before reading starts.
 */
using System.Data;
using System.IO;
using System.Text;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;

namespace Selmerel.Transfer.Dataflow
{
    internal class FixedParser : FlatRecordParserProcessorBase
    {
        public FixedParser(DataflowItemDataFixedLengthParser parser, IFlowRuntimeContext context) : base(parser, context)
        {
        }

        protected override FileReader CreateReader(string textToParse)
        {
            var parser = (DataflowItemDataFixedLengthParser)Parser;
            var fixedLayout = Parser.Layout as FixedLayout;

            // An empty or null item delimiter leaves the layout's existing reader option in place.
            if (!string.IsNullOrEmpty(parser.RecordDelimiter))
            {
                fixedLayout.ReaderOptions.RecordDelimiter = parser.RecordDelimiter;
            }

            return new FixedReader(Parser.Layout as FixedLayout, new StringReader(textToParse));
        }

        protected override string Build(RecordObject record)
        {
            var layout= (FixedLayout)Parser.Layout;

            var buffer = new StringBuilder();

            // A record without its first referenced object produces null text instead of an empty
            // line.
            var dataObject = record.IsReferencedNull(0) ? null : record.GetReferenced(0);

            if (dataObject == null)
            {
                return null;
            }

            for (int i = 0; i < layout.Fields.Count; i++)
            {
                var field = (FixedLayoutField)layout.Fields[i];

                // Converted field values are concatenated in layout order with no separator
                // between them.
                buffer.Append(field.ConvertDestination(dataObject.GetValue(i)));
            }

            return buffer.ToString();
        }
    }
}
