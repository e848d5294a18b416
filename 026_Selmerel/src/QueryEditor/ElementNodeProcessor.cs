/*
 * Builds a read-from-source command that selects the one dropped element node, sourced from the
 * shared action that encloses the node.
 */
using Selmerel.BaseControls;
using Selmerel.Parsers.Atl;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;

namespace Selmerel.QueryEditor
{
    public class ElementNodeProcessor : AtlAqlNodeProcessor
    {
        private readonly ElementNode _elementNode;

        public ElementNodeProcessor(ElementNode objectNode)
        {
            _elementNode = objectNode;
        }

        public override AtlCommand Process()
        {
            // The path is null when the node has no enclosing shared action, and it is passed on
            // as it is.
            var source = new AeIdentifier(GetSourceFormattedRelativePath(_elementNode));
            var selectedItems = new AqlItemList<AqlSelectItemBase>
                {
                    _elementNode.SelectItem
                };

            return GenerateCommand(source, selectedItems);
        }
    }
}
