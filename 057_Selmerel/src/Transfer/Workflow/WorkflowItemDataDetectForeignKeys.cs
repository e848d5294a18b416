/*
 * Configures foreign key detection: the profiler context is the parameter group, verification runs
 * the base checks and then the context's own, and running it wraps a ForeignKeyDetector built from
 * that context in a BackgroundTaskProcessor.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DetectForeignKeys")]
public class WorkflowItemDataDetectForeignKeys : WorkflowItemDataWithParameters
{
    [ParameterContainer(8, NoLabel = true)]
    public DataModelProfilerForeignKeysContext ProfilerContext { get; set; } = new DataModelProfilerForeignKeysContext();

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) 
        => new BackgroundTaskProcessor(context,this, new ForeignKeyDetector(context, ProfilerContext));

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        ProfilerContext.Verify(name, verifier);
    }
}
