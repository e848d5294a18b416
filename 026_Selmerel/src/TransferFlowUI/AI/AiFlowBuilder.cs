/*
 * Builds an AiFlowDocument in code. A subclass implements Build and calls the protected helpers.
 * Each node helper creates an action from a named template and appends it to the document's
 * Actions straight away. ConnectNodes then appends a link between two of those actions. The
 * document exists from construction, so Build always fills the same instance, which callers read
 * through FlowDocument.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI.AI;

public abstract class AiFlowBuilder
{
    public AiFlowDocument FlowDocument { get; private set; }

    protected AiFlowBuilder()
    {
        // The document is created here so the helpers always have a non-null Actions and Links
        // target when Build runs.
        FlowDocument = new AiFlowDocument();
    }

    public abstract void Build();

    protected FlowDocumentItemAction CreateAndAddStartNode(string actionName)
    {
        var action = CreateAction("AiStart", actionName);
        FlowDocument.Actions.Add(action);
        return action;
    }

    protected FlowDocumentItemAction CreateAndAddLlmCallNode(string actionName)
    {
        var action = CreateAction("AiLlmCall", actionName);
        FlowDocument.Actions.Add(action);
        return action;
    }

    /// <summary>
    /// Shared by every CreateAndAdd helper: the template is looked up by name from the
    /// FlowTemplateLoader singleton, and the new action gets the given action name.
    /// </summary>
    private FlowDocumentItemAction CreateAction(string templateName, string actionName)
    {
        return new FlowDocumentItemAction(FlowTemplateLoader.Instance.Get(templateName), actionName);
    }

    protected FlowDocumentItemAction CreateAndAddUserInputNode(string actionName)
    {
        var action = CreateAction("AiUserInput", actionName);
        FlowDocument.Actions.Add(action);
        return action;
    }

    protected FlowDocumentItemAction CreateAndAddUserOutputNode(string actionName)
    {
        var action = CreateAction("AiUserOutput", actionName);
        FlowDocument.Actions.Add(action);
        return action;
    }

    protected FlowDocumentItemAction CreateAndAddState(string actionName)
    {
        var action = CreateAction("AiAgentState", actionName);
        FlowDocument.Actions.Add(action);
        return action;
    }

    /// <summary>
    /// The link stores only the Name values of source and target as they are at this call. Without
    /// a link type it is an Action link.
    /// </summary>
    protected FlowDocumentItemLink ConnectNodes(
        FlowDocumentItemAction source,
        FlowDocumentItemAction target,
        FlowDocumentLinkType linkType = FlowDocumentLinkType.Action)
    {
        var link = new FlowDocumentItemLink
        {
            Start = source.Name,
            End = target.Name,
            LinkType = linkType
        };
        FlowDocument.Links.Add(link);
        return link;
    }
}
