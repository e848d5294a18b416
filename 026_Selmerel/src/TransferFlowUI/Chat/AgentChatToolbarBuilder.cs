/*
 * Fills a toolbar command collection with three chat commands, and all of them act on the
 * AgentChatControlWPF passed in at construction.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.TransferFlowUI.Chat;

internal class AgentChatToolbarBuilder : ToolBarBuilderBase
{
    private AgentChatControlWPF AgentChatControl { get; }

    public AgentChatToolbarBuilder(AgentChatControlWPF agentChatControl)
    {
        AgentChatControl = agentChatControl;
    }

    public void Build(Selmerel.UserInterface.Interfaces.Collections.ISelmerelBarCommandLinkCollection commands)
    {
        // The links are added in this order, history first, so that is the order they have in the
        // collection.
        commands.Add(MakeLink(new AgentChatHistory(AgentChatControl)));
        commands.Add(MakeLink(new EndAgentChat(AgentChatControl)));
        commands.Add(MakeLink(new ToggleProgressMessageVisibility(AgentChatControl)));
    }
}
