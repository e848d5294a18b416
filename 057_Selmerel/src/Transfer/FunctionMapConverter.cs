/*
 * Leaves function-map data unchanged and rewrites only its maps. A map starting at the action gets
 * an Output node unless it already starts at Output or Input, and a map ending at it gets an Input
 * node unless it already ends at Input.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class FunctionMapConverter : IActionConverter
    {
        public bool MapsNeedConverting => true;
        public IFlowItemData Convert(IFlowItemData data)
        {
            return data;
        }

        public IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newDat, IEnumerable<FlowDocumentItemMap> maps)
        {
			foreach (var map in maps)
			{
				if (map.TopStartNode == newDat.Name && map.Start.GetNode() != "Output" && map.Start.GetNode() != "Input")
				{
					map.Start = map.Start.InsertNode("Output");
				}
				else if (map.TopEndNode == newDat.Name && map.End.GetNode() != "Input")
				{
					map.End = map.End.InsertNode("Input");
				}
				yield return map;
			}
        }
    }
}
