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
}
