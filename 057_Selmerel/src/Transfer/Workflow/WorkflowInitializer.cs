using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Linq;
using Localization = Selmerel.Localization.Localizable;


namespace Selmerel.Transfer.Workflow;

internal class WorkflowInitializer : WorkflowHelperBase
{
    public WorkflowInitializer(WorkflowEngine context) : base(context)
    {
    }

    protected override void OnInitialize()
    {
        // Replaces the engine's shared resources, so every later step and item initialization uses
        // this instance.
        SharedResources = new SharedPipelineResources(Host, DataflowChain, MonitoringInfo, Engine.TraceWriter)
        {
            Job = Engine.Job,
            CancelTokenSource = CancellationTokenSource
        };

        SharedResources.UnhandledException += (_, info) => { Engine.RaiseUnhandledException(info); };

        SharedResources.AbortEvent += SharedResources_AbortEvent;
        SharedResources.Initialize();

        // Order matters: context and singleton items are set up before the other dataflow items,
        // and decisions only after the workflow graph is initialized.
        InitializeContextAndSingleton();
        InitializeDataflowItems();
        WorkflowChain.Initialize();
        InitializeDecisions();
    }

    private void InitializeDecisions()
    {
        foreach (var decision in WorkflowChain
                     .AllItems
                     .Values
                     .OfType<WorkItemDecision>())
        {
            decision.Initialize(Engine);
        }
    }

    private void InitializeContextAndSingleton()
    {
        foreach (var singleItem in WorkflowChain.ContextAndSingleItems)
        {
            var singleton = DataflowChain.AllItems[singleItem.Name];
            singleton.Initialize(SharedResources, MonitoringInfo, false);
            // Each singleton's context data is stored on the document instance at the index the
            // source metadata gives for that name; the collected items become the shared
            // resources' context items below.
            int index = Engine.DocumentContext.SourceMeta.GetReferencedIndex(singleItem.Name);
            Instance.SetReferenced(singleton.ContextData, index);
            Engine.SingletonAndContext.Add(DataflowChain.AllItems[singleItem.Name]);
        }

        SharedResources.ContextItems = Engine.SingletonAndContext.ToArray();
    }

    private void InitializeDataflowItems()
    {
        try
        {
            foreach (DataflowChainItem item in DataflowChain.AllItems)
            {
                item.UnhandledException += (_, args) => { Engine.RaiseUnhandledException(args); };

                // Loop items are initialized with the loop flag set. Set processors, and items
                // that are neither context nor singleton, are initialized normally unless they are
                // workflow tasks or shared connections. Workflow tasks only get their map
                // processors created, and any item matching none of these branches is not
                // initialized here.
                if (item.Action.SourceActionRole == FlowActionRole.Loop)
                {
                    item.Initialize(SharedResources, MonitoringInfo, true);
                }
                else if ((item.Action.IsSetProcessor || !item.Action.IsContextParameterOrSingleton) &&
                         (!item.Action.IsWorkflowTask && !item.Action.IsSharedConnection))
                {
                    item.Initialize(SharedResources, MonitoringInfo, false);
                }
                else if (item.Action.IsWorkflowTask)
                {
                    item.MapGroups?.CreateMapProcessors();
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure during item setup reaches callers as a TransferException.
            throw new TransferException(ex);
        }
    }

    private void SharedResources_AbortEvent(object sender, AbortEventArgs e)
    {
        // An abort records a localized message naming the action and its text, on both the engine
        // and its monitoring info; this handler cancels nothing itself.
        var errorInfo = new ErrorInfo(
            string.Format(Localization.Localizable.Messages.AbortFunctionCalledFromActionP0WithMessageP1.Text, e.ActionName,
                e.ErrorMessage));
        Engine.ErrorInfo = errorInfo;
        Engine.MonitoringInfo.ErrorInfo = errorInfo;
    }
}
