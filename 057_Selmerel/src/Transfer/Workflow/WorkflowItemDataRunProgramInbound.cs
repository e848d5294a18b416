/*
 * Describes the mapped input of the run-program step: program path, argument string and startup
 * folder.
 */
namespace Selmerel.Transfer.Workflow;

public class WorkflowItemDataRunProgramInbound
{
	public string? ProgramPath { get; set; }

	public string? ParameterString { get; set; }

	public string? StartupDirectory { get; set; }
}
