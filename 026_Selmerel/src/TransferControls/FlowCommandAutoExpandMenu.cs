/*
 * Menu holder for the auto-expand commands. It is hidden when an AI node control is selected, and
 * otherwise enabled whatever the selection.
 */
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class FlowCommandAutoExpandMenu : FlowCommandBase
{
    public FlowCommandAutoExpandMenu()
    {
        Descriptor = Commands.FlowCommandAutoExpandMenu;
        ToolbarImage = IconManager.GetImage(Images.Autosize16);
    }

    public override bool Visible
    {
        get { return SelectedFlowNode is not AiNodeControl; }
    }

    public override bool PopupEnabled
    {
        get { return true; }
    }

    protected override void Perform()
    {
        /* nothing to do here, use subcommands */
    }
}
