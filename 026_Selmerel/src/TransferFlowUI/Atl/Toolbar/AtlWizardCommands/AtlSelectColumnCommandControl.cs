/*
 * Toolbar control that builds a new AtlSelectColumns command from the current Nodes each time
 * Command is read. It uses the select-column image for both toolbar and menu, and turns on
 * default-column and preview support.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlSelectColumnCommandControl : AtlCommandControlBase
{
    public AtlSelectColumnCommandControl()
    {
        Descriptor = Localizable.Commands.AtlSelectColumns;
        var img = GetImage(Localizable.Images.SelectColumn36x36);
        ToolbarImage = img;
        MenuImage = img;
    }

    protected override bool SupportsDefaultColumn => true;

    protected override bool SupportsPreview => true;

    protected override AtlCommand Command => new AtlSelectColumns(Nodes);
}
