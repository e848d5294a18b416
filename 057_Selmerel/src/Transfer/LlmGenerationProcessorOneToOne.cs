/*
 * Builds an inbound object from each dataflow task and passes it alone, as a one-element array, to
 * the base ProcessObjectsAndReleaseOutput.
 */
using Selmerel.DataTransfer.Dataflow;

namespace Selmerel.Transfer;

internal class LlmGenerationProcessorOneToOne : LlmGenerationProcessor
{
    public LlmGenerationProcessorOneToOne(DataflowItemDataLlmGeneration itemData, DataflowRuntimeContext context)
        : base(itemData, context)
    {
    }

    public override void Process(IDataflowTask task)
    {
        var inboundObj = BuildInboundObject(task);
        ProcessObjectsAndReleaseOutput([inboundObj]);
    }
}
