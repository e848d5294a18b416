/*
 * Replaces element paths that share the reference path's top object with expression nodes that
 * spell the path relative to that reference. Identifiers and member accesses are handled alike,
 * and other nodes go through the base rewriter.
 */
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    internal class RelativePathBuilder2 : AeRewriterBase
    {
        private readonly NetInterpreter Interpreter;
        private readonly ObjectPath ReferencePath;

        public RelativePathBuilder2(ObjectPath referencePath, NetInterpreter interpreter)
        {
            ReferencePath = referencePath;
            Interpreter = interpreter;
        }

        protected override AeExpression RunVisitor(AeExpression expr)
        {
            return expr.Accept(this);
        }

        public override AeExpression Identifier(AeIdentifier node)
        {
            if (node.Path != null && node.Path.IsElement && node.Path.TopMetaName == ReferencePath.TopMetaName)
            {
                // An identifier path is taken relative to ReferencePath, as in
                // MemberAccess.
                return ConvertObjectPathToExpression(ObjectPath.BuildRelativeTo(node.Path, ReferencePath));
            }

            return base.Identifier(node);
        }

        public override AeExpression MemberAccess(AeMemberAccess node)
        {
            if (node.Path != null && node.Path.IsElement && node.Path.TopMetaName == ReferencePath.TopMetaName)
            {
                return ConvertObjectPathToExpression(ObjectPath.BuildRelativeTo(node.Path, ReferencePath));
            }

            return base.MemberAccess(node);
        }

        /// <summary>
        /// Builds a left-nested chain, so the relative path Line, Qty gives
        /// AeMemberAccess(AeIdentifier Line, AeIdentifier Qty); the new nodes are then type checked
        /// as an aggregate pass so they carry types like the rest of the tree.
        /// </summary>
        private AeExpression ConvertObjectPathToExpression(ObjectPath path)
        {
            AeExpression expr = null;
            foreach (ObjectPathNode node in path.Nodes)
            {
                expr = expr != null ? new AeMemberAccess(expr, new AeIdentifier(node.Name)) : new AeIdentifier(node.Name);
            }
            Interpreter.TypeChecker.Process(expr, Interpreter, true);
            return expr;
        }
    }
}
