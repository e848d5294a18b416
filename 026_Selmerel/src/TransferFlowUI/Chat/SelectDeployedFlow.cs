/*
 * Command that owns a deployed-flows combo box and copies its current selection into the
 * deployed-agent chat control's SelectedItem, first when constructed and then on every selection
 * change.
 */
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Chat;

public class SelectDeployedFlow : DeployedAgentChatCommandBase
{
    public DeployedFlowsComboBox DeployedFlowsComboBox { get; }

    public SelectDeployedFlow(DeployedAgentChatControlWPF deployedAgentChatControl) : base(deployedAgentChatControl)
    {
        Descriptor = Localizable.Commands.ChatCreateCommand;
        var image = IconManager.GetImage(Localizable.Images.CreateNewChat);
        MenuImage = image;
        ToolbarImage = image;

        DeployedFlowsComboBox = new DeployedFlowsComboBox(this);
        // Called once before subscribing, so the control receives the combo box's initial
        // selection even if no change event ever fires. The handler does not use the null
        // arguments.
        _ComboBox_ControlValueChanged(null, null);
        DeployedFlowsComboBox.SelectedIndexChanged += _ComboBox_ControlValueChanged;
    }

    public override bool Enabled => JaldaLinContext.IsServerConnected;

    private void _ComboBox_ControlValueChanged(object sender, System.EventArgs e)
    {
        if (DeployedFlowsComboBox.SelectedItem is DeployedFlowItem selectedDeployedFlow)
        {
            DeployedAgentChatControl.SelectedItem = selectedDeployedFlow;
        }
    }

    protected override async Task PerformAsync()
    {
    }
}
