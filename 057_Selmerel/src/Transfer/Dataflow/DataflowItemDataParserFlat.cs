/*
 * Base for flat-text parsers: adds a header-row flag and a record delimiter that defaults to CR
 * LF, and loosens the element-editing rules of DataflowItemDataParserBase.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataParserFlat : DataflowItemDataParserBase
    {
        public bool FirstRowHasHeaders { get; set; }

        /// <summary>
        /// Build allows three-node element paths and refuses the root; Parse, unlike the base
        /// class, allows anything under the parsed meta. Otherwise the root or a direct child other
        /// than Text is allowed, and Stream is not excluded here.
        /// </summary>
        public override bool CanAddElement(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);
            if (TextOperationType == TextOperationType.Build)
            {
                if (path.Nodes.Count == 3 && path.IsElement)
                    return true;

                if (path.Nodes.Count == 1)
                    return false;
            }

            if (TextOperationType == TextOperationType.Parse)
            {
                if (path.Nodes.Count > 1 && path.Nodes[1].Name == ParsedMetaName)
                    return true;
                return path.Nodes.Count == 1 || path.Nodes.Count == 2 && path[1].Name != "Text";
            }
            return path.Nodes.Count == 1 || path.Nodes.Count == 2 && path[1].Name != "Text";
        }

        public virtual string RecordDelimiter { get; set; } = "\r\n";
    }
}
