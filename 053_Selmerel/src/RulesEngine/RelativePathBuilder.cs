/*
 * Rewrites the object paths in a typed tree so they are relative to one of several reference
 * paths. This applies to each identifier that has a path and to each member access typed as
 * Element. FindStarter picks the first reference path whose first node has the same Meta as the
 * path's first node, and ObjectPath.BuildRelativeTo rebuilds the path from it. With no match, the
 * path is taken relative to a copy of itself.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.RulesEngine
{
    internal class RelativePathBuilder : AeVisitorBase
    {
        private readonly ObjectPath[] _ReferencePaths;
        private readonly Stack<AlBase> AggregateStack = new Stack<AlBase>();

        public RelativePathBuilder(ObjectPath[] referencePath)
        {
            _ReferencePaths = referencePath;
        }

        protected override void RunVisitor(AlBase expr)
        {
            expr.Accept(this);
        }

        public override void MemberAccess(AeMemberAccess node)
        {
            if (node.Path == null)
            {
                return;
            }

            // Only element accesses are rewritten, and a null result is an error here, whereas
            // Identifier stores a null result as it is.
            if (node.ObjectType == RuleObjectType.Element)
            {
                ObjectPath objPath = MakeRelative(node.Path);
                node.Path = objPath ?? throw new CPException(string.Format(Localization.Localizable.Messages.PathP0IsNotValidInThisContext.Text, node.Path));
            }
        }

        public override void Identifier(AeIdentifier node)
        {
            if (node.Path != null)
            {
                node.Path = MakeRelative(node.Path);
            }
        }

        protected override void OnPushNode(AlBase node)
        {
            // Indexers and object functions are pushed and popped under the same condition, which
            // keeps the stack balanced; if the two tests differed, Pop could throw on an empty
            // stack.
            if (node is AeIndexer || node is AeFunction { ObjectType: RuleObjectType.ObjectFunction })
            {
                AggregateStack.Push(node);
            }
        }

        protected override void OnPopNode(AlBase node)
        {
            if (node is AeIndexer || node is AeFunction { ObjectType: RuleObjectType.ObjectFunction })
            {
                AggregateStack.Pop();
            }
        }

        private ObjectPath MakeRelative(ObjectPath objectPath)
        {
            string contextName;

            ObjectPath startPath = FindStarter(objectPath, out contextName);
            ObjectPath result = ObjectPath.BuildRelativeTo(objectPath, startPath, contextName);
            return result;
        }

        private ObjectPath FindStarter(ObjectPath path, out string contextName)
        {
            contextName = string.Empty;

            foreach (ObjectPath referencePath in _ReferencePaths)
            {
                // Null and empty reference paths are skipped.
                if (referencePath == null || referencePath.Count <= 0 || referencePath[0].Meta != path[0].Meta)
                {
                    continue;
                }

                ObjectPath startPath = new ObjectPath(referencePath);
                // The context name is taken from the path being converted, not from the reference
                // path.
                contextName = path.Nodes[0].Name;
                return startPath;
            }

            // With no match, contextName stays empty.
            return new ObjectPath(path);
        }
    }
}
