/*
 * Creates a task processor for a given workflow runtime context.
 */
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    public interface ICreatesTaskProcessor
    {
        ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context);
    }
}
