/*
 * Replaces each member access's path with a one-node path holding only the right-hand name, so a.b
 * is given the path b.
 */
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    internal class KeepElementNames : AeVisitorBase
    {
        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        public override void MemberAccess(AeMemberAccess node)
        {
            node.Path = new ObjectPath(node.Right.Token);
        }
    }
}
