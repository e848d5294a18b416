/*
 * Caches data models per database, building each on first request and rebuilding it when a reload
 * finds the cached file time differs from the reported one.
 */
using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    internal class DataModelCache : Cache<DatabaseInfo, DataModelDocument>
    {
        public DataModelCache(int maximumCapacity, TimeSpan maximumCacheTime)
            : base(maximumCapacity, maximumCacheTime)
        {

        }

        protected override DataModelDocument Load(DatabaseInfo key, IArchive archive, IFileContext context)
        {
            return DataModelDocument.BuildDataModel(key, null, true);            
        }

        protected override void ReloadIfStale(CacheEventArgs<DatabaseInfo, DataModelDocument> args, IArchive archive, IFileContext context)
        {
            // A matching file time means the entry is current; a missing entry falls through and
            // is built.
            if (CachedObjects.TryGetValue(args.Key, out var item) &&
                 item.FileModifiedOn == args.FileLastModified)
                return;

            var refreshedDatamodel = DataModelDocument.BuildDataModel(args.Key, null, true);

            UpdateCache(args.Key, refreshedDatamodel, DateTime.Now);
        }
    }
}
