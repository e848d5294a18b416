/*
 * Describes a dataset by its name, its meta (the element layout) and the datasets it was derived
 * from. Previous forms a lineage chain that command infos extend when a command produces a new
 * dataset from an earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Parsers.Atl
{
    public class AtlDatasetInfo : NamedBase
    {
        public static readonly AtlDatasetInfo Null = new AtlDatasetInfo("Null", AtlMetaObject.Null);

        /// <summary>
        /// Empty by default for datasets that have no source.
        /// </summary>
        public AtlDatasetInfo[] Previous = new AtlDatasetInfo[0];

        public AtlDatasetInfo()
        {
            Name = string.Empty;
            Meta = AtlMetaObject.Null;
        }

        public AtlDatasetInfo(string name, AtlMetaObject meta)
        {
            Name = name;
            Meta = meta;
        }

        /// <summary>
        /// Keeps the earlier dataset's name with new meta and links back to it; wrapping Null gives
        /// a dataset named "Null" whose Previous is [Null].
        /// </summary>
        public AtlDatasetInfo(AtlDatasetInfo previous, AtlMetaObject meta)
        {
            Name = previous.Name;
            Meta = meta;
            Previous = new[] { previous };
        }

        public AtlMetaObject Meta { get; }

        public IEnumerable<IMetaElement> Elements => Meta.Elements.Cast<IMetaElement>();
    }
}
