/*
 * Two concrete workflow document kinds that share WorkflowDocumentBase and WorkflowPersister. They
 * differ in which run-task templates the designer offers. WorkflowDocument allows RunWorkflow and
 * RunDataflow and hides the "2" variants; WorkflowDocument2 does the reverse. Every other template
 * defers to the base rule. WorkflowDocument2 also accepts ASTR files.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer.Workflow;

[Serializable]
public class WorkflowDocument : WorkflowDocumentBase
{
    public WorkflowDocument() { }

    public WorkflowDocument(WorkflowDocumentBase document) : base(document) { }
        
    public WorkflowDocument(WorkflowDocumentBase document, System.Collections.Generic.Dictionary<string, string> actionNames) : base(document, actionNames) { }

    public override IObjectPersister CreatePersister(IProjectContext? repository = null)
    {
        // A new persister is created on each call, bound to the given repository, which may be
        // null.
        return new WorkflowPersister(repository);
    }

    public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
    {
        switch (template.Name)
        {
            case "RunWorkflow":
            case "RunDataflow":
                return true;
            case "RunWorkflow2":
            case "RunDataflow2":
                return false;
        }

        // Any other template name falls back to the base rules.
        return base.IsTemplateAllowedInDesigner(template);
    }
        
}

[Serializable]
public class WorkflowDocument2 : WorkflowDocumentBase
{
    public WorkflowDocument2() { }

    public WorkflowDocument2(WorkflowDocumentBase document) : base(document) { }
        
    public WorkflowDocument2(WorkflowDocumentBase document, System.Collections.Generic.Dictionary<string, string> actionNames) : base(document, actionNames) { }

    /// <summary>
    /// Appends to the base list rather than replacing it: Df, Wf, ModernWorkflow, then ASTR.
    /// </summary>
    public override FileType[] AcceptsFileTypes => base.AcceptsFileTypes.Concat(new[] { FileType.ASTR }).ToArray();

    public override IObjectPersister CreatePersister(IProjectContext? repository = null)
    {
        return new WorkflowPersister(repository);
    }

    public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
    {
        switch (template.Name)
        {
            case "RunWorkflow":
            case "RunDataflow":
                return false;
            case "RunWorkflow2":
            case "RunDataflow2":
                return true;
        }

        // Any other template name falls back to the base rules.
        return base.IsTemplateAllowedInDesigner(template);
    }
}
