/*
 * Shared base for commands built on a list of columns. It holds the list, visits it, and checks
 * for duplicate and unknown columns.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlSelectColumnsBase : AtlCommand, ISupportsDestinationDataset
{
    public AtlSelectColumnsBase()
    {
    }

    public AtlSelectColumnsBase(IEnumerable<AtlColumn> columns)
    {
        Columns.Nodes.AddRange(columns);
    }

    public override string CommandName => Localizable.Commands.AtlSelectColumns.MenuItemText;
    public AeIdentifier DestinationDataset { get; set; }

    /// <summary>
    /// Created with the object and has no setter, so it is never null. The constructor only appends
    /// to it.
    /// </summary>
    public AtlSelectedColumns Columns { get; } = new();

    /// <summary>
    /// Only the columns are visited here. Derived commands add their own visitor callback.
    /// </summary>
    public override void Accept(AtlVisitor visitor)
    {
        Columns.Accept(visitor);
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        script.CheckForDuplicates(Columns.Nodes);
        script.VerifyElementsExist(Columns.Nodes, previousCommand);
    }
}
