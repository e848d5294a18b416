/*
 * Collection of dataset infos keyed by name, using NamedObjectList's lookup and indexer.
 */
using Selmerel.Core;

namespace Selmerel.Parsers.Atl
{
    public class AtlDatasetInfoList : NamedObjectList<AtlDatasetInfo>
    {
        public AtlDatasetInfoList()
        {
        }
    }
}
