/*
 * Builds an inbound object from each dataflow task and hands it, as a one-element batch, to the
 * base ProcessObjectsAndReleaseOutput; initialization adds nothing to the base step.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer;

internal class LlmGenerationProcessorOneToMany : LlmGenerationProcessor
{
    public LlmGenerationProcessorOneToMany(DataflowItemDataLlmGeneration itemData, DataflowRuntimeContext context)
        : base(itemData, context)
    {
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
    }

    public override void Process(IDataflowTask task)
    {
        var inboundObj = BuildInboundObject(task);
        ProcessObjectsAndReleaseOutput([inboundObj]);
    }
}
