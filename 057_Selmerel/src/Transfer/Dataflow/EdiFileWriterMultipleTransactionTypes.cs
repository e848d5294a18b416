using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Collects the incoming transaction texts by transaction set id and, at end of input, writes one
/// interchange with one functional group per transaction type, in the order the types first came.
/// </summary>
internal class EdiFileWriterMultipleTransactionTypes : EdiFileWriterBase
{
    private readonly List<string> TransactionTypes = new();
    private readonly Dictionary<string, List<string>> TransactionTexts = new();
    private string InterchangeControlNumber;

    public EdiFileWriterMultipleTransactionTypes(DataflowItemDataEdiFileDestination dest, IFlowRuntimeContext context) : base(dest, context)
    {
    }

    public override void Process(IDataflowTask task)
    {
        var record = task.Mapped;
        var transactionType = GetText(record, "TransactionSetId") ?? Dest.Options.Message;

        if (TransactionTypes.Count == 0)
            InterchangeControlNumber = GetText(record, "InterchangeControlNumber");

        if (!TransactionTexts.TryGetValue(transactionType, out var texts))
        {
            TransactionTypes.Add(transactionType);
            TransactionTexts[transactionType] = texts = new List<string>();
        }

        texts.Add(GetText(record, "Text"));
        RaiseTaskCompleted(record, false);
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        if (!endOfInputComplete || TransactionTypes.Count == 0)
            return;

        using var writer = CreateWriter();
        writer.WriteStartInterchange(InterchangeControlNumber);

        foreach (var transactionType in TransactionTypes)
        {
            writer.WriteStartFunctionGroup(transactionType);
            foreach (var text in TransactionTexts[transactionType])
                writer.WriteTransactionText(text);
            writer.WriteEndFunctionGroup();
        }

        writer.WriteEndInterchange();
        SequenceProcessor.Dispose();
    }
}
