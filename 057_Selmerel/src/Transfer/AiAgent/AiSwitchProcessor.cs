using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Routes to the outgoing link whose condition equals the string returned by the node's Python,
/// falling back to Default.
/// </summary>
internal class AiSwitchProcessor : AiAgentNodeProcessor, IProvidesSuccessors, IHasParallelFlag
{
    public AiSwitchProcessor(AiProcessContext context, AiAgentNode node) : base(context, node)
    {
    }

    public string SwitchName { get; set; }

    protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object? additionalData = null)
    {
        //Runs user python script and stores result as the selected switch name
        string scriptResult;
        IEnumerable<AiAgentLink>? result;
        PythonNodeRunner runner = new (Node);
        var pythonResult = await runner.RunPythonCode(session);
        // A null script result throws here.
        scriptResult = pythonResult!.ToString();
        SwitchName = scriptResult;

        // If nothing matches and there is no default link either, no successor is selected and no
        // resolution event is sent.
        result = Node.OutgoingLinks.Where(link => link.Condition == SwitchName);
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
        // Uses the same matching as ProcessNode, so the two must stay in step.
        var validLinks = Node.OutgoingLinks.Where(link => link.Condition == SwitchName);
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
