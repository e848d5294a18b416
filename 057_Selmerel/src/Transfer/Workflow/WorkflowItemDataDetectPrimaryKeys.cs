/*
 * Configures primary key detection and supplies its own expression interpreter; running it wraps a
 * PrimaryKeyDetector built from the profiler context in a BackgroundTaskProcessor.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("DetectPrimaryKeys")]
public class WorkflowItemDataDetectPrimaryKeys : WorkflowItemDataWithParameters
{
    [ParameterContainer(9, NoLabel = true)]
    public DataModelProfilerPrimaryKeysContext ProfilerContext { get; set; } = new DataModelProfilerPrimaryKeysContext();

    protected override NetInterpreter CreateInterpreter()
    {
       // Declares the action's Name with the meta from PrimaryKeyResolution, so expressions
       // evaluated for this action can refer to it by that name.
       var meta = PrimaryKeyResolution.BuildContextMeta();
       var interpreter = new NetInterpreter(false);
       interpreter.Declare(Name, meta);
       return interpreter;
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context) 
        => new BackgroundTaskProcessor(context,this, new PrimaryKeyDetector(context, ProfilerContext));

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        ProfilerContext.Verify(name, verifier);
    }
}
