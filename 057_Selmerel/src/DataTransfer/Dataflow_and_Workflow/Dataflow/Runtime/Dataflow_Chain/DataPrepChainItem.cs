/*
 * Dataflow chain item for data prep flows. It hides Passthru2 and Parameters actions from the grid
 * as soon as it is constructed, and skips the record info trace for Passthru2 actions only.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Dataflow_and_Workflow.Dataflow.Runtime.Dataflow_Chain;

internal class DataPrepChainItem : DataflowChainItem
{
    private readonly IEnumerable<string> _actionsToHide = new List<string>
        { "Passthru2", "Parameters" };

    public DataPrepChainItem(
        FlowDocumentItemAction action,
        FlowDocumentContext context,
        TraceWriter traceWriter
    )
        : base(action, context, traceWriter)
    {
        HideExtraActionsFromGrid();
    }

    private void HideExtraActionsFromGrid()
    {
        if (_actionsToHide.Contains(Action.ActionTemplateName))
        {
            Action.IsHidden = true;
        }
    }

    private bool IsPassthru()
    {
        return Action.ActionTemplateName == "Passthru2";
    }

    /// <summary>
    /// Parameters actions are hidden but still write record info; only Passthru2 skips it.
    /// </summary>
    protected override void WriteRecordsInfoToTrace()
    {
        if (IsPassthru())
        {
            return;
        }

        base.WriteRecordsInfoToTrace();
    }
}
