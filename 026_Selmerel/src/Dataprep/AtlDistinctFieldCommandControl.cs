/*
 * Toolbar command with preview and default-column support. It builds a distinct ATL command over
 * the currently selected nodes.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.Dataprep;

public class AtlDistinctFieldCommandControl : AtlCommandControlBase
{
    protected override bool SupportsDefaultColumn => true;

    public AtlDistinctFieldCommandControl()
    {
        Descriptor = Localizable.Commands.AtlDistinctDataset;

        var icon = GetImage(Localizable.Images.Distinct36x36);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override bool SupportsPreview => true;

    protected override AtlCommand Command
    {
        get
        {
            // A new command is made on each read from whatever Nodes holds at that moment.
            return new AtlDistinct(Nodes);
        }
    }
}
