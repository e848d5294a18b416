/*
 * Base for workflow processors that gives shorthand access to the engine's chains, monitoring
 * info, cancellation source and document instance. Setting SharedResources writes the value
 * through to the engine, while Host comes from JaldaLinContext rather than from the engine.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Threading;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowContextProcessor : Processor
    {
        protected readonly WorkflowEngine Engine;

        public WorkflowContextProcessor(WorkflowEngine context)
        {
            Engine = context;
        }

        protected SharedPipelineResources SharedResources
        {
            get { return Engine.SharedResources; }
            set { Engine.SharedResources = value; }
        }

        protected DataflowChain DataflowChain => Engine.DataflowChain;

        protected WorkflowGraph WorkflowChain => Engine.WorkflowChain;

        protected IServerComponentHost Host => JaldaLinContext.Host;

        protected JobMonitoringInfoBase MonitoringInfo => Engine.MonitoringInfo;

        protected CancellationTokenSource CancellationTokenSource => Engine.CancellationTokenSource;

        protected DocumentInstance Instance => Engine.Instance;
    }
}
