/*
 * Toolbar command that asks the properties control to check the panel's command for syntax and
 * semantic validity, but only once the panel itself reports valid. It runs synchronously and is
 * always enabled.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;

public class VerifyChangesCommandPropertiesPanelCommand : CommandPropertiesToolBarCommandBase
{
    public VerifyChangesCommandPropertiesPanelCommand()
    {
        Descriptor = Localizable.Commands.VerifyChangesForCommandPropertiesPanel;
        object menuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Verify16);
        MenuImage = menuImage;
        IsAsync = false;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        if (PropertiesControl is null)
        {
            return;
        }

        if (!PropertiesControl.IsPanelValid())
        {
            return;
        }

        PropertiesControl.VerifyTransactionSyntaxAndSemanticValidity();
    }
}
