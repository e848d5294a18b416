/*
 * Toolbar control that builds a split-column command. It splits the column <ColumnName> into one
 * new column, <NewColumnName>, on the delimiter text <Delimiter>.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class SplitColumnAtlCommandControl : AtlCommandControlBase
{
    public SplitColumnAtlCommandControl()
    {
        Descriptor = Localizable.Commands.AtlSplitField;
            var img = GetImage(Localizable.Images.DataprepSplitFields);
            ToolbarImage = img;
            MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            var columnToSplitSet = new AtlColumn("<ColumnName>");
            var newColumnsToBeCreatedSet = new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn("<NewColumnName>") });
            // The delimiter is a String constant rather than an identifier, so its text is held as
            // literal string data.
            var delimiterUsedSet = new AeConstant("<Delimiter>", DataType.String);
            
            var cmd = new AtlSplitColumn(columnToSplitSet, newColumnsToBeCreatedSet)
            {
                SplitString = delimiterUsedSet
            };

            return cmd;
        }
    }
}
