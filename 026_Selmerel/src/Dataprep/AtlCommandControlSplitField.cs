/*
 * Toolbar command that builds a split-column ATL command. It splits the first selected node on a
 * single space into one new output column, which gets the localized default name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.Dataprep;

public class AtlCommandControlSplitField : AtlCommandControlBase
{
    public AtlCommandControlSplitField()
    {
        Descriptor = Localizable.Commands.AtlSplitField;
        var icon = GetImage(Localizable.Images.Split36x36);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override bool SupportsDefaultColumn => true;

    protected override AtlCommand Command
    {
        get
        {
            // With no node selected, a new empty column is used instead, so the command is still
            // built and never gets a null source column.
            var column = Nodes.FirstOrDefault() ?? new AtlColumn();
            return new AtlSplitColumn(column, new AtlSelectedColumns(new List<AtlColumn> { new AtlColumn(Localizable.Strings.NewColumnName) }))
            {
                SplitString = new AeConstant(" ", DataType.String)
            };
        }
    }
}
