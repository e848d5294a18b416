using Selmerel.Core;
using Selmerel.Edi;
using System;
using System.IO;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Builds the EDI text of the transaction set mapped into the EDI builder step. The text holds the
/// transaction's segments, wrapped in an interchange and a functional group when the step includes
/// the envelope; control numbers come from the partner's sequences.
/// </summary>
internal class EdiMessageBuilder : RecordParserBase
{
    private readonly DataflowItemDataEdiBuilder ItemData;
    private readonly EdiReaderWriterOptions Options;
    private EdiSequenceProcessor SequenceProcessor;

    public EdiMessageBuilder(DataflowItemDataEdiBuilder builder, IFlowRuntimeContext context) : base(builder, context)
    {
        ItemData = builder;
        Options = builder.Options.CreateRWOptions();
        Options.PrettyPrint = builder.AddLineAfterSegment;
    }

    /// <summary>
    /// The EDI builder step only builds; parsing EDI text is the EDI parser step's job.
    /// </summary>
    protected override void AddParsedRecords(string textToParse, RecordObject output) => throw new NotSupportedException();

    /// <summary>
    /// The built text and the transaction set id go into the "Text" and "TransactionSetId" fields of
    /// the mapped record, which is sent on in place.
    /// </summary>
    protected override RecordObject GetBuilderOutput(IDataflowTask task)
    {
        var mapped = task.Mapped;
        mapped.SetValueSafe("Text", Build(mapped));
        mapped.SetValueSafe("TransactionSetId", ItemData.Options.Message);
        return mapped;
    }

    protected override string Build(RecordObject record)
    {
        // A record with no transaction set mapped builds no text.
        if (record.GetReferenced(0) is not CDataObject transaction)
            return null;

        if (SequenceProcessor == null)
        {
            SequenceProcessor = new EdiSequenceProcessor(Options.Partner, Context?.IsPreviewing ?? false);
            SequenceProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
            SequenceProcessor.Initialize();
        }

        using var text = new StringWriter();
        using (var writer = new EdiWriter(text, Options, SequenceProcessor, Context))
        {
            if (ItemData.IncludeEnvelope)
            {
                writer.WriteStartInterchange();
                writer.WriteStartFunctionGroup(ItemData.Options.Message);
            }

            writer.WriteTransaction(transaction, ItemData.Options.Message);

            if (ItemData.IncludeEnvelope)
            {
                writer.WriteEndFunctionGroup();
                writer.WriteEndInterchange();
            }
        }

        return text.ToString();
    }

    protected override void OnTerminate()
    {
        SequenceProcessor?.Dispose();
        Close();
        base.OnTerminate();
    }
}
