/*
 * Internal flow chain that also exposes the work items it starts from.
 */
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;

using Polly;
using Polly.Wrap;

namespace Selmerel.Transfer.Workflow
{
    internal interface IWorkflowChain : IFlowChain
    {
        WorkItem[] StartingItems { get; }
    }
}
