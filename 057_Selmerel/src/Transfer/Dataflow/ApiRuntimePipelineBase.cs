/*
 * Treats a REST request step with a Source template as a feeder, alongside whatever the base
 * pipeline already counts as one, and performs no document verification.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;

internal class ApiRuntimePipelineBase : DataflowPipelineWithFeeders
{
    protected override void VerifyDocument(DataflowVerifier verifier)
    {
    }

    protected override bool IsFeeder(DataflowChainItemBase step)
    {
        return step.Action.ItemData is DataflowItemDataRestRequest request && request.TemplateType == FlowActionTemplateType.Source ||
               base.IsFeeder(step);
    }
}
