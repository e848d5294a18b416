/*
 * Workflow run modes, numbered implicitly from Normal = 0 to RunThisAction = 3.
 */
namespace Selmerel.Core
{
    public enum WorkflowRunType
    {
        Normal,
        
        StartAtAction,
        
        RunUptoAction,
        
        RunThisAction,
    }
}
