using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Descriptions
{
    /// <summary>
    /// One node of an item's layout structure as given to API callers: an element, a single
    /// (referenced) object or a repeating (child) object, with its nodes below it and the
    /// direction in which the item uses it.
    /// </summary>
    public class MetadataTreeNode
    {
        public MetadataTreeNode()
        {
        }

        public MetadataTreeNode(string name, NodeType nodeType, MetaUsage mappingDirection)
        {
            Name = name;
            NodeType = nodeType;
            MappingDirection = mappingDirection;
        }

        public string Name { get; set; }

        public NodeType NodeType { get; set; }

        /// <summary>
        /// Whether the item reads (Inbound), writes (Outbound) or both reads and writes the node.
        /// </summary>
        public MetaUsage MappingDirection { get; set; }

        public List<MetadataTreeNode> Nodes { get; } = new();

        /// <summary>
        /// The usage that a step with one meta tree gives the dotted path; a path outside that
        /// meta, or a step of another kind, is used both ways.
        /// </summary>
        public static MetaUsage GetMappingDirection(IFlowItemData itemData, string path)
        {
            if (itemData is DataflowItemDataWithMeta { Meta: not null } withMeta)
            {
                var objectPath = new ObjectPath(path);

                if (objectPath.IsValid(withMeta.Meta))
                {
                    return withMeta.GetPathUsage(objectPath);
                }
            }

            return MetaUsage.Both;
        }
    }
}
