/*
 * Rewrites an expression tree so that each member access or identifier with a path becomes a plain
 * identifier naming the field the query context gives for that path. Nodes without a path are
 * returned unchanged. Filter conditions and computed output fields are passed through it.
 */
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class ExpressionMemberResolver : AeRewriterBase
    {
        private readonly AqlQueryContext Context;

        public ExpressionMemberResolver(AqlQueryContext context)
        {
            Context = context;
        }

        protected override AeExpression RunVisitor(AeExpression expr)
        {
            return expr.Accept(this);
        }

        public override AeExpression MemberAccess(AeMemberAccess node)
        {
            if (node.Path == null)
            {
                return node;
            }

            var resultElement = Context.GetResultElement(node.Path.ToString());
            return new AeIdentifier(resultElement);
        }

        public override AeExpression Identifier(AeIdentifier node)
        {
            if (node.Path == null)
            {
                return node;
            }

            var resultElement = Context.GetResultElement(node.Path.ToString());
            return new AeIdentifier(resultElement);
        }
    }
}
