using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a lookup map that supports caching of the looked up data.
    /// </summary>
    public abstract class DataflowItemDataCachedLookupMap : DataflowItemDataLookupMapBase, ICachedLookup, ISupportsDetached, ICommitsCache
    {
        /// <summary>
        /// Old attribute kept for reading existing settings. Writing true maps to a static cache
        /// with LoadOnFirstUse, and reading always gives false so it is never saved again.
        /// </summary>
        [XmlAttribute("CacheLookupItems")]
        public bool DeprecatedCacheLookupItems
        {
            get => false;
            set
            {
                if (value)
                {
                    CacheType = LookupCacheType.Static;
                    LoadType = LookupCacheLoadType.LoadOnFirstUse;
                }
            }
        }


        /// <summary>
        /// Old attribute. True maps to a static cache with LoadAtStart; reading always gives false.
        /// </summary>
        [XmlAttribute("LoadAllItemsAtStart")]
        public bool DeprecatedLoadAllItemsAtStart
        {
            get => false;
            set
            {
                if (value)
                {
                    LoadType = LookupCacheLoadType.LoadAtStart;
                    CacheType = LookupCacheType.Static;
                }
            }
        }

        /// <summary>
        /// Type of Caching used by the process.
        /// </summary>
        public LookupCacheType CacheType { get; set; }

        /// <summary>
        /// Specifies load type when using a static cache.
        /// </summary>
        public LookupCacheLoadType LoadType { get; set; }

        /// <summary>
        /// Indicates if the record type supports Load at Start of source.
        /// </summary>
        public virtual bool SupportsLoadAtStart { get; } = true;

        /// <summary>
        /// Path of the persisted cache file.
        /// </summary>
        public virtual string PersistentCacheFileName
        {
            get => PersistentCacheFileNameResolved.UncPath;
            set => PersistentCacheFileNameResolved.SetPath(value, true);
        }

        /// <summary>
        /// Physical location of the persisted cache file. This value is derived from PersistedCacheFileName and any applicable
        /// parameterization items such as the job process (run) id.
        /// </summary>
        public FilePath PersistentCacheFileNameResolved { get; set; } = new();

        /// <summary>
        /// If True it indicates the persisted cache should be rebuilt on the next run.
        /// </summary>

        [Parameterize("RebuildPersistedCache")]
        public bool RebuildPersistentCacheOnNextRun { get; set; }

        /// <summary>
        /// True if any type of caching is used.
        /// </summary>
        public bool IsCaching => CacheType != LookupCacheType.None;

        /// <summary>
        /// True if cache initialization should use the load all type of request, where all source records are returned.
        /// </summary>
        public bool FillCacheAtStart => 
            CacheType == LookupCacheType.Persisted || (CacheType is LookupCacheType.Static or LookupCacheType.Dynamic && LoadType == LookupCacheLoadType.LoadAtStart);

        /// <summary>
        /// True only for a static or dynamic cache that loads on first use; persisted caches never
        /// load this way.
        /// </summary>
        public bool IsLoadOnFirstUse => CacheType != LookupCacheType.None && CacheType != LookupCacheType.Persisted && LoadType == LookupCacheLoadType.LoadOnFirstUse;

        [XmlAttribute]
        public int CacheCommitCount { get; set; } = 1000;

        public bool IsDynamicCache => CacheType == LookupCacheType.Dynamic;


        /// <summary>
        /// Allows the record type to provide a key comparer for the lookup
        /// </summary>
        public abstract KeyComparerFlat Comparer { get; }
    }
}
