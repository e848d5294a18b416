/*
 * Toolbar and menu command that builds a concatenate-columns ATL command from the selected nodes.
 * The nodes are joined with a comma into one new column, which gets the localized default name.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.Dataprep;

public class AtlCommandControlConcatenateColumns : AtlCommandControlBase
{
    public AtlCommandControlConcatenateColumns()
    {
        Descriptor = Localizable.Commands.AtlConcatenateColumns;
        var icon = GetImage(Localizable.Images.ConcatenateColumn36x36);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override bool SupportsDefaultColumn => true;

    /// <summary>
    /// Asks the base control for two default columns, not one, so a fresh command starts with a
    /// pair to join.
    /// </summary>
    protected override int DefaultColumnCount => 2;

    protected override bool SupportsPreview => true;

    protected override AtlCommand Command
    {
        get
        {
            // A new command is built on every read, so each caller gets its own instance.
            return new AtlConcatenateColumns(Nodes, new AeConstant(",", DataType.String),  new AtlColumn(Localizable.Strings.NewColumnName));
        }
    }
}
