/*
 * Checks a workflow document. It runs the base flow checks, builds a WorkflowGraph into Chain, and
 * checks the embedded dataflow chain with a separate DataflowVerifier whose messages are merged
 * in. It then requires at least one workflow task and a singleton or loop role on each source, and
 * runs the graph's own checks. Per-action checks only run when no errors have been found. Setting
 * Chain also marks a full verify and enables GetFollowingItems.
 */
using System;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Workflow;

public class WorkflowDocumentVerifier : FlowDocumentVerifier
{
    private WorkflowGraph? Chain;

    public WorkflowDocumentVerifier(FlowDocumentContext context, Job? job = null)
        : base(context, job)
    {
    }

    public virtual bool IsFullVerify => Chain != null;

    public override void Verify(string? actionName = null)
    {
        // The action name is ignored; every call does a full verify, including actions.
        Verify(true);
    }

    public void Verify(bool verifyActions)
    {
        base.Verify();

        Chain = new WorkflowGraph(DocumentContext, Job, true);

        BuildAndVerifyDataflowChain();

        VerifyWorkflowTaskPresent();

        VerifySourceAndLoop();

        Chain.Verify(this);

        // Stops early so per-action checks do not run against a document already known to be
        // invalid.
        if (Messages.ErrorCount > 0)
        {
            return;
        }

        if (verifyActions)
        {
            VerifyActions();
        }
    }

    private void BuildAndVerifyDataflowChain()
    {
        var dfVerifier = new DataflowVerifier(DocumentContext, null, null);
        var builder = new DataflowChainBuilder(Document, Job);
        var chain = builder.Build(true);
        chain.Verify(dfVerifier);
        // Copies each action's messages from the dataflow verifier under the same key.
        dfVerifier.Messages.Keys.ForEach(item => AddMessages(item, dfVerifier.Messages[item]));
    }

    private void VerifySourceAndLoop()
    {
        foreach (FlowDocumentItemAction item in Chain.Document.Actions)
        {
            // A source that is neither singleton nor loop gets an error.
            if (item.IsSource && !item.IsSingleton && !item.IsLoop)
            {
                AddMessage(item.Name, string.Format(Selmerel.Localization.Localizable.Messages.InvalidRoleForSourceActionP0_InWorkflowSourceActionMustEitherBeMarkedASingletonOrALoop.Text, item.Name));
            }
        }
    }

    private void VerifyWorkflowTaskPresent()
    {
        // Any action built from a workflow-action template counts as a task.
        var hasTasks = Chain.Document.Actions.Any(item => item.TemplateType == FlowActionTemplateType.WorkflowAction);

        if (!hasTasks)
        {
            AddMessage(Chain.Document.Name, Selmerel.Localization.Localizable.Messages.WorkflowDocumentDoesNotContainAnyTasks.Text);
        }
    }

    internal FlowDocumentItemAction[] GetFollowingItems(string actionName)
    {
        if (Chain == null)
        {
            // Before Verify has built the graph, nothing can follow, so the result is empty.
            return Array.Empty<FlowDocumentItemAction>();
        }

        return Chain.AllItems[actionName].FollowingSuccessItems.Select(item => item.Action).ToArray();
    }
}
