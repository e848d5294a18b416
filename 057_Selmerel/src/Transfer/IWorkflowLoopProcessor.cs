/*
 * Task processor for workflow loops, with an iteration count and per-instance disposal that does
 * nothing by default.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public interface IWorkflowLoopProcessor : ITaskProcessor
{
    public int LoopIterationCount { get; }

    public void DisposeLoopInance(INamed workItem)
    {
    }
}
