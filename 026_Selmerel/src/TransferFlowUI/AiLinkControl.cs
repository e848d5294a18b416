/*
 * Link control that returns the base class's context commands unchanged and forwards a right mouse
 * button press on its path to the right-button-up handler, so the press alone starts that
 * handling.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferFlowUI;

public class AiLinkControl : FlowLinkControl
{
    public AiLinkControl()
    {
    }

    public override List<ICommand> GetContextSpecificCommands()
    {
        return base.GetContextSpecificCommands();
    }

    private void Path_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        OnMouseRightButtonUp(e);
    }
}
