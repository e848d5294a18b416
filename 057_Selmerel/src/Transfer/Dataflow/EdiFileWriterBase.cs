using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

internal abstract class EdiFileWriterBase : AsyncSetProcessorBase
{
    public string FilePath { get; set; }

    protected readonly DataflowItemDataEdiFileDestination Dest;
    protected readonly EdiReaderWriterOptions Options;

    protected EdiFileWriterBase(DataflowItemDataEdiFileDestination dest, IFlowRuntimeContext context) : base(dest.Name)
    {
        Dest = dest;
        Context = context;
        Options = dest.Options.CreateRWOptions();

        // The path is resolved once here, so parameter changes made later are not picked up unless
        // FilePath is reassigned.
        FilePath = context?.ResolveParameters(dest.FilePath) ?? dest.FilePath;
    }

    protected EdiSequenceProcessor SequenceProcessor;

    /// <summary>
    /// Opens the output file; control numbers come from the partner's sequences.
    /// </summary>
    protected EdiWriter CreateWriter()
    {
        SequenceProcessor = new EdiSequenceProcessor(Options.Partner, Context?.IsPreviewing ?? false);
        SequenceProcessor.UnhandledException += (_, info) => RaiseUnhandledException(info);
        SequenceProcessor.Initialize();

        return new EdiWriter(FilePath, Options, SequenceProcessor, Context);
    }

    /// <summary>
    /// A missing or empty value gives null, so the writer takes the next number of its sequence.
    /// </summary>
    protected static string GetText(RecordObject record, string name)
    {
        var value = record.GetValueSafe(name)?.ToString();
        return string.IsNullOrEmpty(value) ? null : value;
    }
}
