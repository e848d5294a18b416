/*
 * Runs a flat-file reader over the text held by one record and attaches the records it yields to
 * the parser output; subclasses supply the reader.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class FlatRecordParserProcessorBase : RecordParserBase, ISingleProcessor
    {
        protected abstract FileReader CreateReader(string textToParse);

        protected FlatRecordParserProcessorBase(DataflowItemDataParserFlat parser, IFlowRuntimeContext context) : base(parser, context)
        {
        }

        /// <summary>
        /// With IsMultipleRecords each record takes the output's first child meta and is appended
        /// there. Otherwise the first record becomes referenced entry 0, and the return stops
        /// reading, so later records are never read.
        /// </summary>
        protected override void AddParsedRecords(string textToParse, RecordObject output)
        {
            foreach (var parsed in Parse(textToParse))
            {
                if (Parser.IsMultipleRecords)
                {
                    parsed.Meta = output.Meta.GetChildAt(0);
                    output.Children[0].Add(parsed);
                }
                else
                {
                    output.SetReferenced(parsed, 0);
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the header flag and turns off the parallel reader on the shared layout before
        /// creating the reader; as an iterator it disposes the reader when enumeration ends,
        /// including on the early return above.
        /// </summary>
        protected virtual IEnumerable<RecordObject> Parse(string textToParse)
        {
            var layout = ((FileLayout)Parser.Layout);
            layout.ReaderOptions.FirstRowContainsHeaders = ((DataflowItemDataParserFlat)Parser).FirstRowHasHeaders;
            layout.ReaderOptions.UseParallelReader = false;

            using var reader = CreateReader(textToParse);

            reader.Open();
            foreach(var parsed in reader)
            {
                yield return parsed;
            }
        }
    }
}
