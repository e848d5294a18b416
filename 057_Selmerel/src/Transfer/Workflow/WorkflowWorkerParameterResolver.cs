using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Workflow;

class WorkflowWorkerParameterResolver : WorkflowWorker
{
    public WorkflowWorkerParameterResolver(WorkflowEngine context) : base(context)
    {
    }

    public override bool TaskStarting(WorkItem item)
    {
        // A fresh interpreter and context are built for every task, so no declarations carry over
        // from one task to the next.
        var context = GetParameterContext();
        if (item is WorkItemLoop workItemLoop)
        {
            // For a loop, the iterator's action is resolved before the loop's own action; a loop
            // with no iterator action only resolves its own.
            if (workItemLoop.LoopIterator?.Action != null)
            {
                ResolveParameters(workItemLoop.LoopIterator.Action, context);
            }
        }

        ResolveParameters(item.Action, context);
        return base.TaskStarting(item);
    }

    private static void ResolveParameters(FlowDocumentItemAction action, ParameterContext context)
    {
        action.ResolveParameters(context);
        // Expression resolution always runs; interpolated values are resolved only for item data
        // that implements ISupportsParameters2.
        if (action.ItemData is ISupportsParameters2 supports2)
        {
            supports2.ResolveInterpolated(context);
        }
    }

    private ParameterContext GetParameterContext()
    {
        var interpreter = new NetInterpreter(Instance, true);
        var confFile = Engine.DocumentContext.Archive?.ConfigFile?.DataObject;
        if (confFile != null)
        {
            // The config file object is declared under its meta name, so expressions can refer to
            // it by that name.
            interpreter.Declare(confFile.Meta.Name, confFile, false);
        }

        var context = new ParameterContext
        {
            Interpreter = interpreter,
            Operation = ParameterOperation.ResolveExpressions,
            TraceWriter = TraceWriter
        };
        return context;
    }
}
