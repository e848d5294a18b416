/*
 * Marks renamed container identifiers in a parsed tree and extends object paths along
 * member-access chains. A matching identifier keeps its Token, gets NewName in RenamedToken, and
 * gets a path of NewName if it had none.
 */
using Selmerel.Core;
using Selmerel.Parser;

namespace Selmerel.RulesEngine
{
    internal class RenameObjectPath : AeVisitorBase
    {
        private readonly string NewName;
        private readonly string OldName;

        public RenameObjectPath(string oldName, string newName)
        {
            OldName = oldName;
            NewName = newName;
        }

        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        public override void Identifier(AeIdentifier node)
        {
            if (node.IsFunction || !node.IsContainer)
            {
                return;
            }

            // Renames only when NodeStack is empty or its top is not exactly an AeMemberAccess;
            // subclasses of AeMemberAccess do not block it.
            if (NodeStack.Count == 0 || NodeStack.Peek().GetType() != typeof(AeMemberAccess))
            {
                if (node.Token == OldName)
                {
                    node.RenamedToken = NewName;
                    if (node.Path == null)
                    {
                        node.Path = new ObjectPath(NewName);
                    }
                }
            }
        }

        public override void MemberAccess(AeMemberAccess node)
        {
            if (node.Left.Path != null)
            {
                // The left path is copied before it is extended, so the left node keeps its own
                // path.
                node.Path = new ObjectPath(node.Left.Path);
                (node.Path).Nodes.Add(node.Right.Token);
            }
        }
    }
}
