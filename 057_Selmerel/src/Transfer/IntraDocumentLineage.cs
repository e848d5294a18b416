/*
 * Traces maps inside one flow document from a starting object path. It collects every map reached
 * by repeatedly following incoming links upstream or outgoing links downstream. GetMaps runs both
 * directions into one shared list, and GetOutboundMaps runs only the downstream walk.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class IntraDocumentLineage
    {
        public FlowDocumentItemMap[] GetMaps(FlowDocument document, string pathString)
        {
            FlowDocumentMapList maps = new FlowDocumentMapList();

            AddMaps(document, pathString, maps, MapDirection.Inbound);

            AddMaps(document, pathString, maps, MapDirection.Outbound);

            return maps.ToArray();
        }

        public FlowDocumentItemMap[] GetOutboundMaps(FlowDocument document, string pathString)
        {
            FlowDocumentMapList maps = new FlowDocumentMapList();

            AddMaps(document, pathString, maps, MapDirection.Outbound);

            return maps.ToArray();
        }

        /// <summary>
        /// The first node of the path names the action. A single processor that is not an
        /// element-level passthru takes every map in the given direction. Any other action takes
        /// only the maps whose end (inbound) or start (outbound) matches the full path text.
        /// </summary>
        private void AddMaps(FlowDocument document, string pathString, FlowDocumentMapList maps, MapDirection direction)
        {
            ObjectPath path = new ObjectPath(pathString);
            FlowDocumentItemAction action = document.Actions[path.FirstNode.Name];
            IEnumerable<FlowDocumentItemMap> actionMaps = (direction == MapDirection.Inbound) ? document.Maps.GetAllIncomingForAction(action.Name, true) : document.Maps.GetAllOutgoingForAction(action.Name, true);

            if (action.IsSingleProcessor && !(action.ItemData is IElementLevelPassthruSingleTransformation))
            {
                foreach (FlowDocumentItemMap map in actionMaps)
                    AddMaps(document, maps, map, direction);
            }
            else
                foreach (FlowDocumentItemMap map in actionMaps)
                {
                    ObjectPath objectPath = new ObjectPath(direction == MapDirection.Inbound ? map.End : map.Start);
                    if (objectPath.ToString() == path.ToString())
                        AddMaps(document, maps, map, direction);
                }
        }

        /// <summary>
        /// The list is checked by map.End in both directions, and a map is added only when no entry
        /// with that end exists yet. This check is what ends recursion on loops. It also means a
        /// second map into an already recorded end is not followed. After adding, the walk
        /// continues from the map's far side.
        /// </summary>
        private void AddMaps(FlowDocument document, FlowDocumentMapList maps, FlowDocumentItemMap map,
            MapDirection direction)
        {
            if (maps[map.End] == null)
            {
                maps.Add(map);
                var pathstring = direction == MapDirection.Inbound ? map.Start : map.End;
                AddMaps(document, pathstring, maps, direction);
            }
        }
    }
}
