/*
 * Gives member-access chains a full object path, built outward from the innermost access, with
 * StartNode prefixed when the chain does not already begin with it.
 */
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    internal class PathAssigner : AeVisitorBase
    {
        private readonly string StartNode;

        public PathAssigner(string startNode)
        {
            StartNode = startNode;
        }

        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        public override void MemberAccess(AeMemberAccess node)
        {
            // The inner access's path object is reused and extended, then cleared from the inner
            // node, so in a.b.c only the outermost access holds a, b, c.
            if (node.Left.Path != null)
            {
                node.Path = node.Left.Path;
                node.Path.Nodes.Add(node.Right.Token);
                node.Left.Path = null;
            }
            else
            {
                // With StartNode Order, Line.Qty becomes Order.Line.Qty, while Order.Id stays
                // Order.Id.
                node.Path = StartNode != null && node.Left.Token != StartNode
                    ? new ObjectPath(new[] {StartNode, node.Left.Token, node.Right.Token})
                    : new ObjectPath(new[] {node.Left.Token, node.Right.Token});
            }
        }
    }
}
