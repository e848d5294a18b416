/*
 * Modify-column command variant whose initial operation resets the column's data type to String.
 * The constructor sets the descriptor and the shared modify image.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.AtlModifyCommandControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlModifyDataTypeCommandControl : ModifyColumnAtlCommandControl
{
    public AtlModifyDataTypeCommandControl()
    {
        Descriptor = Localizable.Commands.AtlModifyDataType;
        var atlModifyingImage = GetImage(Localizable.Images.Modify36x36);
        ToolbarImage = atlModifyingImage;
        MenuImage = atlModifyingImage;
    }

    public override void IntializeModifyOperation(AtlColumn column)
    {
        // Any data type the column had before is replaced.
        column.DataType = new AtlDataType(Core.DataType.String);
    }
}
