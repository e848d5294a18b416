/*
 * Adds a grid command that uppercases columns. Each read of Command builds a new AtlChangeCase
 * from the columns selected at that moment.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.GridCommands;
public class AtlCommandControlChangeCaseUpperControl : AtlCommandChangeCaseControl
{
    public AtlCommandControlChangeCaseUpperControl()
    {
        Descriptor = Localizable.Commands.AtlChangeCaseUpper;
        var image = GetImage(Localizable.Images.DataPrepUpper);
        ToolbarImage = MenuImage = image;
    }

    protected override AtlCommand Command => new AtlChangeCase
    {
        AlphaCase = AlphaCase.Upper,
        Columns = AtlSelectedColumns,
    };
}
