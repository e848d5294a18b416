/*
 * A set node made of selected columns. Columns has to be assigned before Accept, which visits the
 * columns and then this node.
 */
using Selmerel.Core;

namespace Selmerel.Parsers.Atl;

public class AtlSetColumns : AtlSet
{
    public AtlSelectedColumns Columns { get; set; }

    public override void Accept(AtlVisitor visitor)
    {
        Columns.Accept(visitor);
        visitor.SetColumns(this);
    }
}
