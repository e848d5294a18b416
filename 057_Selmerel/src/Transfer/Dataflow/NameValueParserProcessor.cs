using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Parses name/value text (such as "a=1&amp;b=2") into the step's record layout, or builds such
    /// text from a record.
    /// </summary>
    internal class NameValueParserProcessor : RecordParserBase
    {
        private readonly NameValueParserOptions Options;

        public NameValueParserProcessor(DataflowItemDataNameValueParser parser, IFlowRuntimeContext context) : base(parser, context)
        {
            Options = new NameValueParserOptions
            {
                AllFieldsMustBePresent = parser.AllFieldsMustBePresent,
                IsHttpUrl = parser.IsHttpUrl,
                IsMultipleRecords = parser.IsMultipleRecords,
                PairSeparator = parser.PairSeparator,
                RecordSeparator = parser.RecordSeparator,
                TextQualifier = parser.TextQualifier,
                ValueMustBeSurroundedWithQualifier = parser.ValueMustBeSurroundedWithQualifier,
                ValueSeparator = parser.ValueSeparator,
            };
        }

        protected override void AddParsedRecords(string textToParse, RecordObject output)
        {
            var parser = new NameValueParser(Options, (RecordLayout)Parser.Layout) { Context = Context };
            var parsed = parser.Read(textToParse);

            if (Parser.IsMultipleRecords)
            {
                parsed.Meta = output.Meta.GetChildAt(0);
                output.Children[0].Add(parsed);
            }
            else
            {
                output.SetReferenced(parsed, 0);
            }
        }

        protected override string Build(RecordObject record)
        {
            return NameValueParser.Write(record, (RecordLayout)Parser.Layout, Options);
        }
    }
}
