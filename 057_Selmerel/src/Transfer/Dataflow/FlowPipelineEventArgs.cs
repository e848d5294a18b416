/*
 * Event data that carries the pipeline task an item has just finished.
 */
using System;

namespace Selmerel.Transfer.Dataflow
{
    internal class FlowPipelineEventArgs: EventArgs
    {
        public FlowPipelineEventArgs(IFlowPipelineTask task)
        {
            Task = task;
        }
        
        public IFlowPipelineTask Task { get; }
    }
}
