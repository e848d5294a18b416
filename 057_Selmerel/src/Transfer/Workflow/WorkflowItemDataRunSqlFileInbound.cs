/*
 * Describes the mapped input of the SQL-file step: the script path.
 */
namespace Selmerel.Transfer.Workflow;

public class WorkflowItemDataRunSqlFileInbound
{
	public string? FilePath { get; set; }
}
