/*
 * Builds a workflow job, loading the .Wf document from the item's own file path and archive unless
 * the item already holds one.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class RunWorkflowTaskCreator : RunFlowTaskCreator
    {
        public RunWorkflowTaskCreator(IFlowRuntimeContext context, WorkflowItemDataStartFlowJobBase data) : base(context, data)
        {
        }

        protected override ServerJobType JobType => ServerJobType.Workflow;

        protected override FlowDocument LoadDocument(string filePath, IProjectContext repository)
        {
            if (Data?.Document != null)
            {
                return Data.Document;
            }

            // Without a UNC path there is nothing to load, and null is returned as the document.
            if (string.IsNullOrWhiteSpace(Data.JobFilePath.UncPath))
            {
                return null;
            }

            FlowDocument document = FlowDocument.Load(Data.JobFilePath.UncPath, FileType.Wf, (IProjectContext)Data.JobFilePath.Archive, Data.FileContext);
            // The loaded document is also stored on Data, so later calls return it without loading
            // again.
            return Data.Document = document;
        }
    }
}
