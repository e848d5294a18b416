/*
 * Rewrites member-access chains into single identifiers named by a mapped prefix plus the last
 * path node. PathAssigner fills in full paths first, and the rewrite then replaces each access
 * that has one.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    internal class PathToPrefixMapper : AeRewriterBase
    {
        private readonly Dictionary<string, string> PathToPrefixMap;
        private readonly string StartNode;

        public PathToPrefixMapper(string startNode, Dictionary<string, string> pathToPrefixMap)
        {
            StartNode = startNode;
            PathToPrefixMap = pathToPrefixMap;
        }

        protected override AeExpression RunVisitor(AeExpression expr)
        {
            var assigner = new PathAssigner(StartNode);
            assigner.Process(expr);
            return expr.Accept(this);
        }

        public override AeExpression MemberAccess(AeMemberAccess node)
        {
            // Accesses without a path, such as inner ones whose path PathAssigner moved outward,
            // go to the base class.
            if (node.Path == null)
            {
                return base.MemberAccess(node);
            }

            string parentPath = node.Path.ToString().RemoveLastNode('.');

            // With the map entry Order.Line to ln_, Order.Line.Qty becomes ln_Qty; for Order.Id,
            // whose parent Order is not in the map, the result is just Id.
            if (!PathToPrefixMap.TryGetValue(parentPath, out string prefix))
            {
                return new AeIdentifier(node.Path.ToString().GetLastNode('.'));
            }

            return new AeIdentifier(prefix + node.Path.ToString().GetLastNode('.'));
        }
    }
}
