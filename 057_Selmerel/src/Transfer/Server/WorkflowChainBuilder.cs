/*
 * Builds a job's workflow graph from the document held by the base builder, passing the job's user
 * info through a document context and handing the verification flag on to the graph.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer.Server
{
    internal class WorkflowChainBuilder : FlowChainBuilderBase
    {
        public WorkflowChainBuilder(Job job, long jobId, IJobMonitoringInfo info)
            : base(job, info)
        {
        }

        protected override IFlowChain BuildChain(bool forVerification = false, bool checkCircularDependency = true)
        {
            var context = new FlowDocumentContext(Document) {UserInfo = Job?.UserInfo};
            return new WorkflowGraph(context,  Job, forVerification);
        }
    }
}
