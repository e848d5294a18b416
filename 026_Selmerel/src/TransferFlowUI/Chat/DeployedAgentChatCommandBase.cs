/*
 * Shared base for deployed-agent chat commands: it files them under the DeployedChat category,
 * gives them the missing-icon image until a subclass sets its own, keeps the control they act on
 * and makes them asynchronous by default.
 */
using System.Windows.Media;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Chat
{
    public abstract class DeployedAgentChatCommandBase : CommandBaseWPF
    {
        protected DeployedAgentChatCommandBase(DeployedAgentChatControlWPF deployedAgentChatControl)
        {
            Category = "DeployedChat";
            ImageSource missing = IconManager.MissingIconImage;
            ToolbarImage = missing;
            MenuImage = missing;

            DeployedAgentChatControl = deployedAgentChatControl;

            IsAsync = true;
        }

        protected DeployedAgentChatControlWPF DeployedAgentChatControl { get; }
    }
}
