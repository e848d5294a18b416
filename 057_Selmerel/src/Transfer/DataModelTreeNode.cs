/*
 * A tree of table actions from a data model document. Each node keeps its child nodes, its
 * referenced nodes, the relationship that reached it and its table layout. GetMeta walks the tree
 * recursively to build a matching MetaObject tree for a given model. GetNode resolves a path by
 * consuming one segment per recursion level. Build hands construction to the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.UiSupport;
 
namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a Data Model tree 
    /// </summary>
    public class DataModelTreeNode : NamedBase
    {
        public readonly DataModelTreeNodeList Children = new DataModelTreeNodeList();
        public readonly DataModelTreeNodeList Referenced = new DataModelTreeNodeList();
        public FlowDocumentItemAction Action;
        public MemberType MemberType;
        public FlowDocumentItemRelationship Relationship;

        /// <summary>
        /// Throws InvalidCastException if the action's item data is not a database table, or if its
        /// layout is not a DbLayout.
        /// </summary>
        public DbLayout Layout => (DbLayout)((DataModelItemDataEntityTable)Action.ItemData).Layout;

        /// <summary>
        /// Referenced nodes are always followed, but children only when referencedOnly is false. A
        /// reference to the node's own action is skipped when its alias is listed in relationships,
        /// and children with the node's own action name are always skipped.
        /// </summary>
        public MetaObject GetMeta(IDataModel model, List<string> relationships, bool referencedOnly = true)
        {
            var meta = MetaObjectBuilder.Build(model.MetaObjects[Action.Name]);

            foreach (var reference in Referenced)
            {
                var referenceName = reference.GetName();

                if (reference.Action.Name == Action.Name && relationships.Contains(referenceName))
                {
                    continue;
                }

                var refMeta = reference.GetMeta(model, relationships, referencedOnly);
                // Each referenced meta object is renamed to the relationship's parent alias, or to
                // an empty string when there is no alias.
                refMeta.Name = referenceName;
                meta.Referenced.Add(refMeta);
            }

            if (referencedOnly)
            {
                return meta;
            }

            foreach (var entity in Children
                .Where(tree => tree.Action.Name != Action.Name)
                .Select(tree => tree.GetMeta(model, relationships, false)))
            {
                meta.Children.Add(entity);
            }

            return meta;
        }

        public DataModelTreeNode GetNode(string path)
        {
            return GetNode(path, 1);
        }

        /// <summary>
        /// Segment 0 is taken to be this node itself. For a three-segment path, startAt 1 finds
        /// segment 1 among this node's references or children, startAt 2 finds segment 2 inside
        /// that node, and startAt 3, being at least 3, returns that last node.
        /// </summary>
        private DataModelTreeNode GetNode(string path, int startAt)
        {
            var totalNodes = path.GetNodeCount();

            if (startAt >= totalNodes)
            {
                return this;
            }

            var nodeName = path.GetNode(startAt);

            if (startAt == totalNodes)
            {
                if (Name == nodeName)
                {
                    return this;
                }

                throw new TransferException(string.Format(Messages.InvalidIdentifierP0.Text, path));
            }

            // Referenced nodes win over children that have the same name.
            if (Referenced.TryGet(nodeName, out var reference))
            {
                return reference.GetNode(path, startAt + 1);
            }

            if (Children.TryGet(nodeName, out var child))
            {
                return child.GetNode(path, startAt + 1);
            }

            throw new TransferException(string.Format(Messages.InvalidPathP01.Text, path));
        }

        private string GetName()
        {
            return (Relationship.ParentAlias ?? "");
        }

        public static DataModelTreeNode Build(string actionName, DataModelDocument document)
        {
            return  document.BuildDataModelTree(actionName, false);
        }
    }

    public class DataModelTreeNodeList : NamedObjectList<DataModelTreeNode>
    {
    }
}
