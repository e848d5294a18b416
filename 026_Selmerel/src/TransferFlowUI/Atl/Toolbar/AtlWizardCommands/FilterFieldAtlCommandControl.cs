/*
 * Toolbar control that builds a new AtlFilter on each read of Command, with the identifier true as
 * its filter expression. It uses the filter image for both toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class FilterFieldAtlCommandControl : AtlCommandControlBase
{
    public FilterFieldAtlCommandControl()
    {
            Descriptor = Localizable.Commands.AtlFilterDataset;

            var img = GetImage(Localizable.Images.Filter36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
        => new AtlFilter { FilterExpression = new AtlExpression(new AeIdentifier("true")) };
}
