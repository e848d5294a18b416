/*
 * Cleanse toolbar control that builds an AtlApplyExpToAll command whose apply expression is a
 * fixed identifier. It uses the compute-all image for toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands.CleanseDatasetAtlCommandControls;

public class AtlCommandComputeAllControl : AtlCommandControlCleanse
{
    public AtlCommandComputeAllControl()
    {
        Descriptor = Localizable.Commands.AtlComputeAll;
            var img = GetImage(Localizable.Images.ComputeAll36x36);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            // A new command is built on each read of Command, so edits to one instance never carry
            // over to the next.
            return new AtlApplyExpToAll
            {
                ApplyExpression = new AtlExpression(new AeIdentifier("''"))
            };
        }
    }
}
