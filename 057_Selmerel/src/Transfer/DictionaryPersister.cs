/*
 * Persists MapDictionary objects through ObjectPersister, passing two name strings to the base and
 * creating each loaded object as a new, empty MapDictionary whatever top object is given.
 */
using Selmerel.Core;
using Selmerel.Persistence;


namespace Selmerel.Transfer
{
    internal class DictionaryPersister : ObjectPersister<MapDictionary>
    {
        public DictionaryPersister() : base("MapDictionary", "Map Dictionary")
        {
        }

        protected override MapDictionary CreateObject(CPTopObject cpo)
        {
            return new MapDictionary();
        }
    }
}
