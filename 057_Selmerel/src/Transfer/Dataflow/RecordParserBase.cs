/*
 * Handles one mapped record per task. Parse reads the record's Text value and attaches the parsed
 * records to an outbound record; Build turns the record into text. Process releases the result
 * downstream, while the overload taking a record returns it instead. Subclasses supply the parse
 * and build steps.
 */
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal abstract class RecordParserBase : AsyncSetProcessorBase
{
    protected DataflowItemDataParserBase Parser;

    protected abstract void AddParsedRecords(string textToParse, RecordObject output);
    protected abstract string Build(RecordObject record);

    protected RecordParserBase(DataflowItemDataParserBase parser, IFlowRuntimeContext context) : base(parser.Name)
    {
        Context = context;
        Parser = parser;
    }

    protected bool IsParse => Parser.TextOperationType == TextOperationType.Parse;

    protected void ReleaseRecord(RecordObject record)
    {
        if (record == null)
            return;
        RaiseTaskCompleted(record, false);
    }

    private RecordObject GetParserOutput(IDataflowTask task)
    {
        var source = task.Mapped;
        return GetParserOutput(source);
    }

    /// <summary>
    /// The output comes from the context cache for OutboundMeta and receives the source's values
    /// and messages. Blank or whitespace text returns it unparsed; a TransferRecordException
    /// becomes a message on the record, while other exceptions propagate.
    /// </summary>
    private RecordObject GetParserOutput(RecordObject source)
    {
        var textToParse = (string)source.GetValue("Text");
        var output = Context.GetFromCacheOrCreate(Parser.OutboundMeta);
        output.SetValues(source.GetValues());
        source.CopyMessages(output);

        if (string.IsNullOrWhiteSpace(textToParse))
            return output;

        try
        {
            AddParsedRecords(textToParse, output);
        }
        catch (TransferRecordException ex)
        {
            output.Messages.Add(ex.Message);
        }

        return output;
    }

    public override void Process(IDataflowTask task)
    {
        var output = IsParse ?
            GetParserOutput(task) :
            GetBuilderOutput(task);

        if (output != null)
            ReleaseRecord(output);
    }

    protected virtual RecordObject GetBuilderOutput(IDataflowTask task)
    {
        var source = task.Mapped;
        return GetBuilderOutput(source);
    }

    /// <summary>
    /// Writes the built text into element 0 of the mapped record itself, which the base build meta
    /// makes Text, and returns that same record.
    /// </summary>
    private RecordObject GetBuilderOutput(RecordObject mapped)
    {
        var builtText = Build(mapped);
        mapped.SetValue(0, builtText);
        return mapped;
    }

    /// <summary>
    /// Synchronous form: returns the result without calling ReleaseRecord.
    /// </summary>
    public object Process(RecordObject mapped)
    {
        return IsParse ? GetParserOutput(mapped) : GetBuilderOutput(mapped);
    }

    protected virtual void AddSingleStringHeader(StringBuilder sb) { }
    protected virtual void AddSingleStringTrailer(StringBuilder sb) { }
}
