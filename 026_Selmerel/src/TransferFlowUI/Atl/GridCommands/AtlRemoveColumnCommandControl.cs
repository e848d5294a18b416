/*
 * Adds a grid command that supports preview and builds an AtlSelectColumnsExcept from the selected
 * column nodes.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.TransferFlowUI.Atl.GridCommands;
public class AtlRemoveColumnCommandControl : AtlCommandControlBase
    {
    public AtlRemoveColumnCommandControl()
        {
            Descriptor = Localizable.Commands.AtlRemoveColumns;
            var image = GetImage(Localizable.Images.ColumnExcept36x36);
            ToolbarImage = MenuImage = image;
        }
    protected override bool SupportsPreview => true;

    protected override AtlCommand Command => GetSelectColumnExceptCommand();

    private AtlSelectColumnsExcept GetSelectColumnExceptCommand()
    {
        // When no nodes are selected, a single quoted placeholder column named <ColumnName> is
        // used, so the command still has one column. Count() walks the whole sequence.
        if (Nodes.Count() == 0)
        {
            var columnName = "\"<ColumnName>\"";

            return new AtlSelectColumnsExcept(new List<AtlColumn>() { new(columnName) });
        }
            return new AtlSelectColumnsExcept(Nodes);
    }
}
