/*
 * Deprecated RunDataflow item using the legacy runtime container and a non-streamlined output
 * creator, so its meta keeps per-action parameters, record counts and action statistics.
 */
namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("RunDataflow")]
public class WorkflowItemDataStartDataflowJob : WorkflowItemDataStartDataflowJobBase, IHasLegacyParameterForCompatibility
{
    public WorkflowItemDataStartDataflowJob()
        : base()
    {
        DataContainer = new FlowRuntimeDataContainerLegacy(this, new DataflowRunOutputCreator(isStreamlined: false));
    }

    public override bool IsDeprecated => true;

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new RunDataflowProcessor(context, this);
    }
}
