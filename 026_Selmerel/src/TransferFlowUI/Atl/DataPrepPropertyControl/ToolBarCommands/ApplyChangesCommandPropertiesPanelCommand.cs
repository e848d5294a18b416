/*
 * Toolbar command that applies the properties panel's edits when the panel reports valid. It sends
 * the transaction, passing whether the command came from the addition path. It clears that marker
 * once the current command's syntax and messages are clean. It runs synchronously and is always
 * enabled.
 */
using Selmerel.Localization;

namespace Selmerel.TransferFlowUI.Atl.DataPrepPropertyControl.ToolBarCommands;
 
public class ApplyChangesCommandPropertiesPanelCommand : CommandPropertiesToolBarCommandBase
{
    public ApplyChangesCommandPropertiesPanelCommand()
    {
        Descriptor = Localizable.Commands.ApplyChangesForCommandPropertiesPanel;
        object menuImage = ToolbarImage = WindowsControls.IconManager.GetImage("DataprepApplyChanges");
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
        
        bool ApplyChangesFromToolBar = PropertiesControl.WasThisCommandAddedFromToolBar;

        bool isTransactionValid = PropertiesControl
            .SendTransactionIfSyntaxAndSemanticsAreValid(ApplyChangesFromToolBar)
            .AreCurrentCommandLinguisticsValid();

        // The marker stays set after a failed apply, so the next attempt is still treated as part
        // of the addition.
        if (ApplyChangesFromToolBar && isTransactionValid)
        {
            PropertiesControl.WasThisCommandAddedFromToolBar = false;
        }
    }
}
