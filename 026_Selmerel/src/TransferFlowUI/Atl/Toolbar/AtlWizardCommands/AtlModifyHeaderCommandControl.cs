/*
 * Modify-column command variant whose initial operation sets the column's header to an identifier
 * built from its name token. The header therefore starts equal to the column's current name.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlModifyHeaderCommandControl : ModifyColumnAtlCommandControl
{
    public AtlModifyHeaderCommandControl()
    {
        Descriptor = Localizable.Commands.AtlModifyHeader;
        var atlModifyingImage = GetImage(Localizable.Images.Modify36x36);
        ToolbarImage = atlModifyingImage;
        MenuImage = atlModifyingImage;
    }

    public override void IntializeModifyOperation(AtlColumn column)
    {
        // column.Name must be non-null here, because its Token is read directly.
        column.Header = new AeIdentifier(column.Name.Token);
    }
}
