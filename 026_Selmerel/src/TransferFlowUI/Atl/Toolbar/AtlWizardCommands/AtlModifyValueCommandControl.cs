/*
 * Modify-column command variant whose initial operation replaces the column's expression with the
 * identifier true.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlModifyValueCommandControl : ModifyColumnAtlCommandControl
{
    public AtlModifyValueCommandControl()
    {
        Descriptor = Localizable.Commands.AtlModifyValue;
        var atlModifyingImage = GetImage(Localizable.Images.Modify36x36);
        ToolbarImage = atlModifyingImage;
        MenuImage = atlModifyingImage;
    }

    public override void IntializeModifyOperation(AtlColumn column)
    {
        // Any expression the column had before is discarded.
        column.Expression = new AtlExpression(new AeIdentifier("true"));
    }
}
