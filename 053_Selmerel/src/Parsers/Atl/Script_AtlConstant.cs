/*
 * Wraps a parsed constant so the visitor can reach it, and groups such constants in a list whose
 * members are visited in order. GetConstantText returns the constant's token.
 */
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Parsers.Atl;

public class AtlConstant : AtlBase
{
    public AtlConstant(AeConstant constant)
    {
        Constant = constant;
    }

    public AeConstant Constant { get; }

    public override void Accept(AtlVisitor visitor)
    {
        visitor.Constant(this);
    }

    public string GetConstantText()
    {
        return Constant.Token;
    }
}

public class AtlSelectedConstants : AtlBase
{
	public List<AtlConstant> Nodes { get; } = new List<AtlConstant>();

    public AtlSelectedConstants()
    {
        
    }

    public AtlSelectedConstants(IEnumerable<AtlConstant> constants)
    {
        Nodes.AddRange(constants);
    }

    public override void Accept(AtlVisitor visitor)
    {
        // ToList visits a copy, so the visitor can change Nodes without breaking the loop.
        Nodes.ToList().ForEach(item => item.Accept(visitor));
    }
}
