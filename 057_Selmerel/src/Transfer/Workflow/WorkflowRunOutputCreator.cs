/*
 * Workflow run output creator that passes the streamlined flag to JobRunOutputCreator.
 */
namespace Selmerel.Transfer.Workflow;

internal class WorkflowRunOutputCreator : JobRunOutputCreator
{
    public WorkflowRunOutputCreator(bool isStreamlined) : base(isStreamlined)
    {
    }
}
