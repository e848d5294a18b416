/*
 * Holds the lists an ATL completion context exposes: settable collections of field names,
 * variables, datasets, shared connections, shared sources and lookups, plus per-dataset fields and
 * per-source parameters. Each collection starts empty, so readers never meet null. Parameters and
 * metadata of a shared item are not stored; they are fetched from the archive's shared-items
 * provider, passing null as the second argument.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class AtlIntellisenseContext : IAtlIntellisenseContext
    {
        private readonly IArchive Archive;

        public IEnumerable<IMetaElement> FieldNames { get; set; } = [];

        public IEnumerable<IMetaElement> Variables { get; set; } = [];

        public IEnumerable<string> SharedConnections { get; set; } = [];

        public Dictionary<string, IMetaObject> SharedSources { get; set; } = [];

        public IEnumerable<string> DatasetNames { get; set; } = [];

        public IEnumerable<string> SharedLookUps { get; set; } = [];

        public Dictionary<string, IEnumerable<IMetaElement>> DatasetFields { get; set; } = [];

        public Dictionary<string, IEnumerable<string>> SharedSourcesParameters { get; set; } = [];

        public IEnumerable<string> AllSharedSources { get; set; } = [];

        public AtlIntellisenseContext(IArchive archive)
        {
            Archive = archive;
        }

        /// <summary>
        /// Asks the provider again on every call; nothing is cached here.
        /// </summary>
        public IEnumerable<string> Parameters(string itemName)
        {
            return Archive.GetSharedItemsProvider().GetParameters(itemName, null);
        }

        public IMetaObject GetMeta(string itemName)
        {
            return Archive.GetSharedItemsProvider().GetSharedItemMeta(itemName, null);
        }
    }
}
