/*
 * Builds the deployed-agent chat toolbar by adding, in display order, a text label, the agent
 * selection combo box and four commands. Every item is constructed around the same chat control
 * passed to the constructor, so the whole toolbar acts on one chat.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.TransferFlowUI.Chat;

class DeployedAgentChatToolbarBuilder : ToolBarBuilderBase
{
    private DeployedAgentChatControlWPF DeployedChatControl;
    
    public DeployedAgentChatToolbarBuilder(DeployedAgentChatControlWPF deployedChatControl)
    {
        DeployedChatControl = deployedChatControl;
    }

    public void Build(ISelmerelBarCommandLinkCollection commands)
    {
        commands.Add(new ToolBarLabelCommand("Ai", "DeployedChat", "Agent: ", -1).CreateCommandLink());
        // The combo box is not built directly here but taken from the DeployedFlowsComboBox
        // property of a SelectDeployedFlow command created for the same control.
        commands.Add(new  SelectDeployedFlow(DeployedChatControl).DeployedFlowsComboBox.CreateCommandLink());
        commands.Add(MakeLink(new CreateNewDeployedAgentChat(DeployedChatControl)));
        commands.Add(MakeLink(new DeployedAgentChatHistory(DeployedChatControl)));
        commands.Add(MakeLink(new EndDepolyedAgentChat(DeployedChatControl)));
        commands.Add(MakeLink(new DeployedAgentToggleProgressMessageVisibility(DeployedChatControl)));
    }
}
