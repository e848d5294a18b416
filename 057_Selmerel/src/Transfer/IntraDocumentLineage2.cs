/*
 * Indexes every map of one document once, in the constructor, and then walks outbound from an
 * object path. The index key is the map's top start node plus the last node of its start path.
 * Each map's end is re-keyed the same way to find the next group, so nodes between the first and
 * last are ignored when matching.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class IntraDocumentLineage2
    {
        private readonly FlowDocument Document;
        private readonly Dictionary<string, FlowDocumentItemMap[]> FirstLastNodeOutbound = new();

        public IntraDocumentLineage2(FlowDocument document)
        {
            Document = document;
            AddMaps();
        }

        private void AddMaps()
        {
            foreach (FlowDocumentItemMap map in Document.Maps)
            {
                // The key joins the top start node and the last start node with a dot, matching
                // the shape GetMaps builds from an object path.
                var key = map.TopStartNode + "." + map.Start.GetLastNode('.');
                FlowDocumentItemMap[] values = new FlowDocumentItemMap[] { map };

                FlowDocumentItemMap[] existingValues;

                // Maps that share a key are appended in document order, and the first map of each
                // group is the one the visited check uses.
                FirstLastNodeOutbound[key]
                    = FirstLastNodeOutbound.TryGetValue(key, out existingValues)
                        ? existingValues.Concat(values).ToArray()
                        : values;
            }
        }

        public IEnumerable<FlowDocumentItemMap> GetMaps(string objectPath)
        {
            List<FlowDocumentItemMap> maps = new List<FlowDocumentItemMap>();
            GetMaps(objectPath, maps);

            return maps;
        }

        /// <summary>
        /// A key whose maps are already collected is not traced again, so maps that loop back to an earlier key end there.
        /// </summary>
        private void GetMaps(string objectPath, List<FlowDocumentItemMap> maps)
        {
            // Only the first and last dot-separated nodes form the key, so paths that differ only
            // in their middle nodes reach the same group.
            var key = objectPath.GetFirstNode('.') + "." + objectPath.GetLastNode('.');
            FlowDocumentItemMap[] fdims;

            if (FirstLastNodeOutbound.TryGetValue(key, out fdims) && !maps.Contains(fdims[0]))
            {
                maps.AddRange(fdims);

                foreach (FlowDocumentItemMap fdim in fdims)
                {
                    // The next key comes from the map's end, so the walk always moves downstream.
                    var newKey = fdim.TopEndNode + "." + fdim.End.GetLastNode('.');
                    GetMaps(newKey, maps);
                }
            }
        }
    }
}
