using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Selmerel.Core;


namespace Selmerel.Transfer.AiAgent;

internal class AiConditionProcessor : AiAgentNodeProcessor, IProvidesSuccessors, IHasParallelFlag
{
    private AiFlowItemDataCondition Condition => (AiFlowItemDataCondition)Node.ItemData;
    public string AcceptedCondition { get; set; }

    public AiConditionProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
    }

    protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object? additionalData = null)
    {
        //When we enter this step, generate the python code for the condition action
        if (Node.ItemData is AiFlowItemDataCondition condition)
        {
            // The script is rebuilt on every entry, so edits to conditions take effect without
            // saving separately.
            condition.PythonCode = condition.CreatePythonCode();
        }

        //Runs user python script and stores result as the accepted condition
        string scriptResult;
        IEnumerable<AiAgentLink>? result;
        PythonNodeRunner runner = new (Node);
        var pythonResult = await runner.RunPythonCode(session);
        // A null Python result throws here.
        scriptResult = pythonResult!.ToString();
        AcceptedCondition = scriptResult;

        result = Node.OutgoingLinks.Where(link => link.Condition == AcceptedCondition);
        if (!result.Any())
        {
            if (Node.ItemData is IHasDefaultLink hasDefaultLink)
            {
                result = Node.OutgoingLinks.Where(link => link.Condition == hasDefaultLink.DefaultPortName);
            }
        }

        if (result?.FirstOrDefault()?.Condition is not null)
        {
            await session.Listeners.OnConditionResolutionEnd(session, Node.Name, result!.FirstOrDefault()!.Condition);
        }
    }

    /* Selects successors from linked actions */
    public IEnumerable<string> GetSuccessors(AiAgentContext context)
    {
        // Must match the selection in ProcessNode; AcceptedCondition holds the value from the last
        // run.
        var validLinks = Node.OutgoingLinks.Where(link => link.Condition == AcceptedCondition);
        if (!validLinks.Any())
        {
            if (Node.ItemData is IHasDefaultLink hasDefaultLink)
            {
                validLinks = Node.OutgoingLinks.Where(link => link.Condition == hasDefaultLink.DefaultPortName);
            }
        }

        return validLinks.Select(link => link.End.Name);
    }

    /* Returns IsParallel to be used in iterating successors in selected Actions
    /* If IsParallel is set to true, it will call Actions in parallel */
    public bool IsParallel => false;
}
