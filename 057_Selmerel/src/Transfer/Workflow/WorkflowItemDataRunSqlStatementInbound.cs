/*
 * Describes the mapped input of the SQL-statement step: the command text.
 */
namespace Selmerel.Transfer.Workflow;

public class WorkflowItemDataRunSqlStatementInbound
{
	public string? SQLCommandText { get; set; }
}
