/*
 * Rewrites an expression tree so that each identifier and member-access path is made relative to
 * the reference path of a query node. Member accesses pass the reference meta name and true to
 * BuildRelativeTo, identifiers pass null and false; nodes without a path go through the base
 * rewriter.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

public class AqlRelativePathBuilder : AeRewriterBase
{
    private readonly ObjectPath ReferencePath;

    public AqlRelativePathBuilder(ObjectPath referencePath)
    {
        ReferencePath = referencePath;
    }

    protected override AeExpression RunVisitor(AeExpression node)
    {
        return node.Accept(this);
    }

    public override AeExpression MemberAccess(AeMemberAccess node)
    {
        if (node.Path != null)
        {
            return AeExpression.Build(ObjectPath.BuildRelativeTo(node.Path, ReferencePath, ReferencePath.Meta.Name, true));
        }

        return base.MemberAccess(node);
    }

    public override AeExpression Identifier(AeIdentifier node)
    {
        if (node.Path != null)
        {
            return AeExpression.Build(ObjectPath.BuildRelativeTo(node.Path, ReferencePath, null, false));
        }

        return base.Identifier(node);
    }
}
