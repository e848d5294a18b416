/*
 * Ordered list of expressions that visits each one in turn. The list is copied before visiting, so
 * a visitor that changes Nodes does not disturb the loop.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Parser;

namespace Selmerel.Parsers.Atl;

public class AtlSelectedExpressions : AtlBase
{
    public List<AtlExpression> Nodes { get; } = new();

    public AtlSelectedExpressions()
    {
    }

    public AtlSelectedExpressions(IEnumerable<AtlExpression> expressions)
    {
        Nodes.AddRange(expressions);
    }

    public override void Accept(AtlVisitor visitor)
    {
        Nodes.ToList().ForEach(item => item.Accept(visitor));
    }
}
