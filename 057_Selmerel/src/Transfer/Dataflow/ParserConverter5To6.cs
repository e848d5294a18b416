/*
 * Upgrades parser items and their maps: the item's TextToParse input field becomes Text, and for
 * Parse items only, map paths are rewritten on the side where the item is the top start or end
 * node. Maps are yielded lazily, so paths change only as the caller enumerates them.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal class ParserConverter5To6 : IActionConverter
    {
        #region IActionConverter Members

        public IFlowItemData Convert(IFlowItemData data)
        {
            var parser = (DataflowItemDataParserBase)data;
            var layout = parser.InputLayout;
            if (layout.Fields.Contains("TextToParse"))
                layout.Fields.Rename("TextToParse", "Text");
            return data;
        }
        public bool MapsNeedConverting => true;
        public IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newData, IEnumerable<FlowDocumentItemMap> maps)
        {
            var parser = (DataflowItemDataParserBase)newData;
            foreach (var map in maps)
            {
                if (parser.TextOperationType == TextOperationType.Parse)
                    ConvertParser(newData, parser, map);
                yield return map;
            }
        }

        private static void ConvertParser(IFlowItemData newData, DataflowItemDataParserBase parser, FlowDocumentItemMap map)
        {
            if (newData.Name == map.TopStartNode)
                ConvertParserOutbound(newData, parser, map);
            else if (newData.Name == map.TopEndNode)
                ConvertParserInbound(map);
        }

        private static void ConvertParserInbound(FlowDocumentItemMap map)
        {
            // Example: "Parser1.Input.TextToParse" loses its Input node and becomes
            // "Parser1.TextToParse", which the next check turns into "Parser1.Text".
            if (map.End.GetNodeCount('.') > 1 && map.End.GetNode(1, '.') == "Input")
                map.End = map.End.RemoveNode(1, '.');
            if (map.End.GetNodeCount('.') == 2 && map.End.GetNode(1, '.') == "TextToParse")
                map.End = map.End.ReplaceNode(1, "Text", '.');
        }

        private static void ConvertParserOutbound(IFlowItemData newData, DataflowItemDataParserBase parser, FlowDocumentItemMap map)
        {
            // Example: "Parser1.Output.Parsed.Name" drops Parsed to give "Parser1.Output.Name",
            // and for an XML parser the second node is then replaced by ParsedMetaName. Otherwise
            // a three-node Output path naming an input field loses Output, so
            // "Parser1.Output.Text" becomes "Parser1.Text".
            if (map.Start.GetNodeCount('.') > 2 && map.Start.GetNode(2, '.') == "Parsed")
            {
                map.Start = map.Start.RemoveNode(2, '.');
                if (newData is DataflowItemDataXmlParser xmlParser)
                    map.Start = map.Start.ReplaceNode(1, xmlParser.ParsedMetaName, '.');
            }
            else if (map.Start.GetNode(1, '.') == "Output" && map.Start.GetNodeCount('.') == 3 && parser.InputLayout.Fields.Contains(map.Start.GetLastNode('.')))
                map.Start = map.Start.RemoveNode(1, '.');
            // A trailing TextToParse is renamed whichever branch ran above.
            if (map.Start.GetLastNode('.') == "TextToParse")
                map.Start = map.Start.ReplaceNode(map.Start.GetNodeCount('.') - 1, "Text", '.');
        }

        #endregion IActionConverter Members
    }
}
