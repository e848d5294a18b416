/*
 * Prepares a workflow engine run. It creates the shared pipeline resources and connects their
 * unhandled-error and abort events to the engine. It then initializes the context and singleton
 * items and places their data in the document instance. After that it initializes the remaining
 * dataflow items, then the workflow graph, and finally every decision item.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Workflow
{
    internal class WorkflowContextInitializer : WorkflowContextProcessor
    {
        public WorkflowContextInitializer(WorkflowEngine context)
            : base(context) { }

        protected override void OnInitialize()
        {
            // Assigning SharedResources stores the new object on the engine through the base class
            // property.
            SharedResources = new SharedPipelineResources(Host, DataflowChain, MonitoringInfo, Engine.TraceWriter)
            {
                Job = Engine.Job,
                CancelTokenSource = CancellationTokenSource
            };

            SharedResources.UnhandledException
                += (sender, info) => Engine.RaiseUnhandledException(info);

            SharedResources.AbortEvent += SharedResources_AbortEvent;
            SharedResources.Initialize();

            // Context and singleton items are initialized only here, because
            // InitializeDataflowItems skips those that are not set processors.
            InitializeContextAndSingleton();
            InitializeDataflowItems();

            WorkflowChain.Initialize();
            InitializeDecisions();
        }

        private void InitializeDecisions()
        {
            foreach (var decision in WorkflowChain.AllItems.Values.OfType<WorkItemDecision>())
            {
                decision.Initialize(Engine);
            }
        }

        private void InitializeContextAndSingleton()
        {
            foreach (var singleItem in WorkflowChain.ContextAndSingleItems)
            {
                var item = DataflowChain.AllItems[singleItem.Name];
                item.Initialize(SharedResources, MonitoringInfo, false);
                var index = Engine.DocumentContext.SourceMeta.GetReferencedIndex(singleItem.Name);

                // The item's context data goes into the document instance at the index the source
                // meta gives for the item's name.
                Instance.SetReferenced(item.ContextData, index);

                Engine.SingletonAndContext.Add(DataflowChain.AllItems[singleItem.Name]);
            }

            // Once all items are added, they are handed to the shared resources as one array.
            SharedResources.ContextItems = Engine.SingletonAndContext.ToArray();
        }

        private void InitializeDataflowItems()
        {
            try
            { 
                foreach (DataflowChainItem item in DataflowChain.AllItems)
                {
                    item.UnhandledException += (sender, args) => Engine.RaiseUnhandledException(args);

                    // Loop items are initialized with the flag set to true and then skip the
                    // checks below.
                    if (item.Action.SourceActionRole == FlowActionRole.Loop)
                    {
                        item.Initialize(SharedResources, MonitoringInfo, true);
                        continue;
                    }

                    // && binds tighter than ||, so this reads as (not a set processor and a
                    // context or singleton item) or a workflow task or a shared connection. None
                    // of these are initialized here, and workflow tasks only get their map
                    // processors built.
                    if (!item.Action.IsSetProcessor && item.Action.IsContextParameterOrSingleton || item.Action.IsWorkflowTask || item.Action.IsSharedConnection)
                    {
                        if (item.Action.IsWorkflowTask)
                        {
                            item.MapGroups?.CreateMapProcessors();
                        }

                        continue;
                    }


                    item.Initialize(SharedResources, MonitoringInfo, false);
                }
            }
            catch (System.Exception ex)
            {
                // Any failure during item setup is rethrown as a TransferException that wraps the
                // original exception.
                throw new TransferException(ex);
            }
        }

        private void SharedResources_AbortEvent(object sender, AbortEventArgs e)
        {
            var errorInfo = new ErrorInfo(string.Format(Messages.AbortFunctionCalledFromActionP0WithMessageP1.Text, e.ActionName, e.ErrorMessage));
            Engine.RaiseUnhandled(errorInfo);
        }
    }
}
