/*
 * Lists five context kinds: dataprep, dataflow, workflow, project and reportminer.
 */
namespace Selmerel.IDE.BaseWPF
{

    public enum CpContextType {
        cp_context_dataprep,
        cp_context_dataflow,
        cp_context_workflow,
        cp_context_project,
        cp_context_reportminer
    }
}
