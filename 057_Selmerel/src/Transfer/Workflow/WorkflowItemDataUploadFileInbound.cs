/*
 * Inbound map shape for the upload step, carrying one file path string.
 */
namespace Selmerel.Transfer.Workflow
{
    public class WorkflowItemDataUploadFileInbound
    {
        public string FilePath { get; set; }
    }
}
