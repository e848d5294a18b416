/*
 * Shared rules for workflow documents on top of FlowDocument: storage and clipboard names, allowed
 * source roles, template types, designer filtering and preview. BuildPreviewDocument builds the
 * document's dataflow chain and refuses an action that lies downstream of a workflow task.
 * Otherwise it copies every non-task action into a temporary DataflowDocument and lets that build
 * the preview.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;

namespace Selmerel.Transfer.Workflow;

public abstract class WorkflowDocumentBase : FlowDocument
{
    /// <summary>
    /// Also used by WorkflowBasePersisterBase as both of its table names.
    /// </summary>
    public const string TableName = "Workflow";

    public WorkflowDocumentBase() { }

    public WorkflowDocumentBase(WorkflowDocumentBase document)
        : base(document) { }

    public WorkflowDocumentBase(WorkflowDocumentBase document, Dictionary<string, string> actionNames)
        : base(document, actionNames) { }

    protected override string[] DependentActions() =>
        new[] { "RunDataflow", "RunDataflow2", "RunWorkflow", "RunWorkflow2" };

    internal override string ClipboardFormat => "Selmerel.Workflow";

    internal override string MetaName => TableName;

    /// <summary>
    /// In a workflow, a source may run as a loop, a singleton or detached.
    /// </summary>
    public override FlowActionRole[] SourceRolesAllowed =>
        new[] { FlowActionRole.Loop, FlowActionRole.Singleton, FlowActionRole.Detached };

    private static readonly IReadOnlyList<FlowActionTemplateType> WorkflowTemplates =
        new[]
        {
            FlowActionTemplateType.Source,
            FlowActionTemplateType.WorkflowAction,
            FlowActionTemplateType.Context,
            FlowActionTemplateType.Event,
            FlowActionTemplateType.Resource,
            FlowActionTemplateType.SingleTransformation,
            FlowActionTemplateType.Destination,
            FlowActionTemplateType.Annotation,
        };

    protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes => WorkflowTemplates;

    public override bool ParametersMustBeSingleton => false;

    public override bool AllowsSetTransformations => false;

    public virtual bool IsTreeDataAllowed => false;

    public override bool IsSingletonModeSwitchingAllowed => false;

    public override bool IsSubflowInputChangeAllowed => false;

    public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
    {
        // Workflow-action templates are accepted before the name check, so the three names below
        // are only hidden for other template types.
        if (template.TemplateType == FlowActionTemplateType.WorkflowAction)
        {
            return true;
        }

        return template.Name switch
        {
            "EDISourceFile" or "OpenApiClient" or "Dataprep" => false,
            _ => base.IsTemplateAllowedInDesigner(template),
        };
    }

    /// <summary>
    /// Only sources and single processors can be previewed.
    /// </summary>
    public override bool SupportsPreview(FlowDocumentItemAction action) => action.IsSource || action.IsSingleProcessor;

    /// <summary>
    /// Files that can be dropped on a workflow: dataflows and workflows become run tasks.
    /// </summary>
    public override FileType[] AcceptsFileTypes => [FileType.Df, FileType.Wf, FileType.ModernWorkflow];

    public DataflowDocument BuildPreviewDocument(string previewAction, DataPreviewType previewType)
    {
        var builder = new DataflowChainBuilder(this, null);
        var chain = builder.Build(false);
        var action = chain.AllItems[previewAction];
        // An action fed by a workflow task depends on that task having run, so it cannot be
        // previewed in isolation.
        if (action.FollowsAnyWorkflowTask)
        {
            throw new TransferException(Messages.PreviewIsNotAllowedForActionP0BecauseItDirectlyOrIndirectlyFollowsAWorkflowTask.FormatWith(previewAction));
        }

        var document = new DataflowDocument();
        foreach (FlowDocumentItemAction item in Actions)
        {
            // Tasks are dropped, so only data actions reach the temporary dataflow.
            if (item.IsWorkflowTask)
            {
                continue;
            }

            document.AddAction(item);   
            document.Maps.AddRange(Maps);
        }

        // Maps were copied wholesale, so they are pruned against the copied actions before the
        // preview is built.
        document.RemoveInvalidMaps();

        var result = document.BuildPreviewDocument(previewAction, previewType, false);
        return result;
    }
}
