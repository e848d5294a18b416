/*
 * Creates a named workflow loop processor within a workflow runtime context.
 */
namespace Selmerel.Transfer
{
    internal interface ICreatesLoopProcessor
    {
        IWorkflowLoopProcessor CreateLoopProcessor(WorkflowRuntimeContext context, string name);
    }
}
