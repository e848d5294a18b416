using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Writes every incoming transaction text into one interchange with one functional group, both
/// started by the first record and closed at end of input.
/// </summary>
internal class EdiFileWriterSingleTransactionTypes : EdiFileWriterBase
{
    private EdiWriter Writer;

    public EdiFileWriterSingleTransactionTypes(DataflowItemDataEdiFileDestination dest, IFlowRuntimeContext context) : base(dest, context)
    {
    }

    public override void Process(IDataflowTask task)
    {
        var record = task.Mapped;

        if (Writer == null)
        {
            Writer = CreateWriter();
            Writer.WriteStartInterchange(GetText(record, "InterchangeControlNumber"));
            Writer.WriteStartFunctionGroup(GetText(record, "TransactionSetId") ?? Dest.Options.Message, GetText(record, "FunctionGroupControlNumber"));
        }

        Writer.WriteTransactionText(GetText(record, "Text"));
        RaiseTaskCompleted(record, false);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        if (!endOfInputComplete || Writer == null)
            return;

        Writer.WriteEndFunctionGroup();
        Writer.WriteEndInterchange();
        Writer.Dispose();
        SequenceProcessor.Dispose();
    }
}
