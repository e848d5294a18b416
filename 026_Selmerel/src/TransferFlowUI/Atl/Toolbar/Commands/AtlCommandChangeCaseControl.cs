/*
 * Toolbar command that builds an ATL change-case command set to upper case on the selected
 * columns. Preview support is turned on.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

public class AtlCommandChangeCaseControl : AtlCommandControlBase
{
    public AtlCommandChangeCaseControl()
    {
        Descriptor = Localizable.Commands.AtlChangeCase;
        var atlChangeCaseImage = GetImage(Localizable.Images.ChangeCase36x36);
        ToolbarImage = atlChangeCaseImage;
        MenuImage = atlChangeCaseImage;
    }

    protected override bool SupportsPreview => true;

    protected override AtlCommand Command
    {
        get
        {
            AtlChangeCase cleanseDataAndChangeCaseCommand = new AtlChangeCase { AlphaCase = AlphaCase.Upper };

            // This is read on each access of Command, so the current selection is used.
            cleanseDataAndChangeCaseCommand.Columns = AtlSelectedColumns;
            return cleanseDataAndChangeCaseCommand;
        }
    }
}
