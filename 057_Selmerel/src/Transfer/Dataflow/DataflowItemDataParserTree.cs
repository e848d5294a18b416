/*
 * Base for tree-shaped parsers: it forbids editing the parsed structure and, under Build, the item
 * root.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataParserTree : DataflowItemDataParserBase
    {
        /// <summary>
        /// Otherwise only the root or a direct child other than Text can be added; Stream is not
        /// excluded here.
        /// </summary>
        public override bool CanAddElement(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);
            if (TextOperationType == TextOperationType.Build && path.Nodes.Count == 1)
                return false;

            if (path.Nodes.Count > 1 && path.Nodes[1].Name == ParsedMetaName)
                return false;
            return path.Nodes.Count == 1 || path.Nodes.Count == 2 && path[1].Name != "Text";
        }
    }
}
