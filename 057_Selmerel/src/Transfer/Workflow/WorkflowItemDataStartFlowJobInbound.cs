/*
 * Inbound shape holding one job file path string, with no logic.
 */
namespace Selmerel.Transfer.Workflow
{
    public class WorkflowItemDataStartFlowJobInbound
    {
        public string JobFilePath { get; set; }
    }
}
