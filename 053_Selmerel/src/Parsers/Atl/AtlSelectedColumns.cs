/*
 * A syntax node holding an ordered list of column references. It records a text range that covers
 * them all, so errors can point at the whole list. It visits each column and then itself, and it
 * offers the same duplicate and existence checks as AtlSelectColumnsBase.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlSelectedColumns : AtlBase
{
    public AtlSelectedColumns()
    {
    }

    public AtlSelectedColumns(IEnumerable<AtlColumn> columns)
    {
        Nodes.AddRange(columns);
        this.TextRange = GetColumnsRange() ?? new EditorTextRange();
    }

    /// <summary>
    /// Chosen over the IEnumerable overload when a List is passed. It keeps that list instance, so
    /// later changes to the caller's list show here.
    /// </summary>
    public AtlSelectedColumns(List<AtlColumn> nodes)
    {
        Nodes = nodes;
        this.TextRange = GetColumnsRange() ?? new EditorTextRange();
    }

    private EditorTextRange GetFirstColumnTextRange()
    {
        return Nodes.FirstOrDefault()?.Name.TextRange;
    }

    private EditorTextRange GetLastColumnTextRange()
    {
        return Nodes.LastOrDefault()?.Name.TextRange;
    }

    /// <summary>
    /// With several columns, the range spans from the first name to the last. With one column it is
    /// that name's range. With none it is null, and the constructors then substitute an empty
    /// range.
    /// </summary>
    private EditorTextRange GetColumnsRange()
    {
        if (Nodes.Count > 1)
        {
            return EditorTextRange.CreateRange(GetFirstColumnTextRange(), GetLastColumnTextRange());
        }

        return GetFirstColumnTextRange();

    }

    public List<AtlColumn> Nodes { get; } = new();

    /// <summary>
    /// Children are visited before the list node itself.
    /// </summary>
    public override void Accept(AtlVisitor visitor)
    {
        Nodes.ForEach(node => node.Accept(visitor));
        visitor.SelectedColumns(this);
    }

    /// <summary>
    /// Duplicates are checked first, then whether each column exists in the previous command's
    /// metadata.
    /// </summary>
    public void Verify(AtlScript script, AtlCommandInfo previousCommand)
    {
        script.CheckForDuplicates(Nodes);
        script.VerifyElementsExist(Nodes, previousCommand);
    }
}
