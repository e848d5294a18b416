using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Threading.Tasks.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a Dataflow node for task chains.
    /// </summary>
    internal interface IFlowPipelineTask : IDataflowTask
    {
        /// <summary>
        /// The chain step that this dataflow node runs.
        /// </summary>
        DataflowChainItemBase Step { get; set; }
    }
}
