/*
 * Lists the stages a workflow task can report, from Unknown through starting, closing and
 * terminating.
 */
namespace Selmerel.Transfer.Workflow
{
    public enum WorkflowTaskStage
    {
        Unknown,
        Starting,
        Started,
        Closing,
        Closed,
        Terminating,
        Terminated
    }
}
