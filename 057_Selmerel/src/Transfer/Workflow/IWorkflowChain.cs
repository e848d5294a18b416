using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Sdk;
using Selmerel.DataTransfer.Sdk.Plugins;
using Selmerel.Logging;
using Selmerel.Transfer.Exceptions;
using Selmerel.Transfer.Process;
using MediaDevices;

using Polly;
using Polly.Wrap;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Workflow chain that exposes its starting items.
    /// </summary>
    internal interface IWorkflowChain : IFlowChain
    {
        WorkItem[] StartingItems { get; }
    }
}
