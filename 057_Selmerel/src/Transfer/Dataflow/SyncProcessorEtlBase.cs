/*
 * Base for ETL sync processors; after the temp table has finished receiving rows, the subclass
 * performs the sync through PerformSync.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal abstract class SyncProcessorEtlBase : SetProcessorWithTempTableBase
{
    protected SyncProcessorEtlBase(IFlowRuntimeContext context, IHasDbWriteStrategy itemData)
        : base(context, itemData)
    {
        // no-op
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        // PerformSync runs only once input is complete, never on a partial end of input.
        if (endOfInputComplete)
        {
            PerformSync();
        }
    }

    protected abstract void PerformSync();
}
