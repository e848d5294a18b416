/*
 * Builds an ObjectPath from an entity path and, if asked, inserts an Input or Output node after
 * the first node.
 */
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer
{
    public class PathUtility
    {
        public static ObjectPath CreateSearchPath(string entityPath, TreeSearchType searchType, bool ignoreInputOutputNodes = false)
        {
            if (!ignoreInputOutputNodes)
            {
                return new ObjectPath(entityPath);
            }

            ObjectPath searchPath = new ObjectPath(entityPath);
            ObjectPathNode node = searchType == TreeSearchType.Output ? new ObjectPathNode("Output") : new ObjectPathNode("Input");
            // With an Output search, nodes [A, B] become [A, Output, B].
            searchPath.Nodes.Insert(1, node);

            return searchPath;
        }
    }
}
