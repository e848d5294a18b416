/*
 * Processor for dataflow items that run as server jobs; it supplies the Dataflow job type and
 * loads the item's document.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow
{
    internal class RunDataflowProcessor : RunFlowProcessorBase
    {
        public RunDataflowProcessor(WorkflowRuntimeContext context, WorkflowItemDataStartDataflowJobBase data)
            : base(context, data)
        {
            
        }

        protected override ServerJobType JobType => ServerJobType.Dataflow;

        protected override FlowDocument LoadDocument(string filePath, IProjectContext repository)
        {
            // The job's user is copied into the document context first so the load runs as that
            // user; a null Job clears it.
            Context.DocumentContext.UserInfo = Context.Job?.UserInfo;
            // A document the item data already holds is reused; otherwise the .Df file is loaded
            // from filePath through the repository.
            if (Data is WorkflowItemDataStartFlowJobBase jobData && jobData.Document != null)
            {
                return jobData.Document;
            }
            else
            {
                return FlowDocument.Load(filePath, repository, true, FileType.Df, Context.DocumentContext, Context);
            }
        }
    }
}
