/*
 * Toolbar and menu entry for functions that only sets its label and icon; Perform is empty, so
 * invoking it runs no action.
 */
using Selmerel.Localization;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.Dataprep;

public class AtlCommandFunctionDropDown : AtlToolbarCommandBase
{
    public AtlCommandFunctionDropDown()
    {
        Descriptor = Localizable.Commands.AtlFunctions;
        var icon = GetImage(Localizable.Images.Function16);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override void Perform()
    {
    }
}
