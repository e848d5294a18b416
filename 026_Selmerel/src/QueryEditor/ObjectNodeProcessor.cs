/*
 * Builds a read-from-source command that selects the one dropped object node, sourced from the
 * shared action that encloses the node.
 */
using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor
{
    public class ObjectNodeProcessor : AtlAqlNodeProcessor
    {
        private readonly ObjectNode _objectNode;

        public ObjectNodeProcessor(ObjectNode objectNode)
        {
            _objectNode = objectNode;
        }

        public override AtlCommand Process()
        {
            // The path is null when the node has no enclosing shared action, and it is passed on
            // as it is.
            var source = new AeIdentifier(GetSourceFormattedRelativePath(_objectNode));
            var selectedItems = new AqlItemList<AqlSelectItemBase>
                {
                    _objectNode.SelectItem
                };

            return GenerateCommand(source, selectedItems);
        }
    }
}
