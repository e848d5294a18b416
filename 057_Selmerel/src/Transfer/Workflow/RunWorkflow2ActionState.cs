/*
 * Plain data holder carrying one job file path, with no validation.
 */
namespace Selmerel.Transfer.Workflow;

public class RunWorkflow2ActionState
{
    public string JobFilePath { get; set; }
}
