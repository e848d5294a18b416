/*
 * Job file path and pushdown flag forming a RunDataflow2 action state.
 */
namespace Selmerel.Transfer.Workflow;

public class RunDataflow2ActionState
{
    public string JobFilePath { get; set; } = string.Empty;
    public bool IsPushdown { get; set; }

}
