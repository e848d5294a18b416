using Selmerel.BaseControls;
using Selmerel.Core.Files;
using Selmerel.Localization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Caches directory listings per full path for the life of the handler; nothing expires, so
    /// ClearCache must be called to see changes made elsewhere.
    /// </summary>
    public class CachedFileBrowserHandler : FileBrowserHandlerWPF
    {
        private readonly ConcurrentDictionary<string, List<FSItem>> _cache = new();

        /// <summary>
        /// Clears all cached directory items.
        /// </summary>
        public void ClearCache()
        {
            _cache.Clear();
        }

        /// <summary>
        /// Tests the path and connection to ensure the item can be retrieved.
        /// </summary>
        /// <param name="fullPath">The full path to test.</param>
        /// <returns>
        /// <c>true</c> if the path and connection are successfully tested; otherwise, <c>false</c>.
        /// </returns>
        public bool TestPathAndConnection(string fullPath)
        {
            try
            {
                // Filling the cache doubles as the connection test, so a successful test also
                // leaves the listing cached.
                AddItemToCache(fullPath);
                return true;
            }
            catch (Exception ex)
            {
                var connectionName = PathAndConnection.GetConnectionName(fullPath);
                InfoBoxWPF.ShowError(ex, string.Format(Localizable.Strings.CloudConnectionError, connectionName, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Gets the list of items based on the specified path, with optional file type filtering.
        /// Uses the cached result if already available.
        /// </summary>
        /// <param name="fullPath">The full path to the folder.</param>
        /// <param name="fileTypeFilter">Optional array of file extensions to filter by.</param>
        /// <returns>
        /// An enumerable collection of <see cref="FSItem"/> objects.
        /// </returns>
        public override IEnumerable<FSItem> GetList(string fullPath, string[] fileTypeFilter = null)
        {
            try
            {
                // The unfiltered listing is cached and filtered on each call, so different filters
                // share one cache entry.
                var items = AddItemToCache(fullPath);
                return FilterList(items, fileTypeFilter);
            }
            catch (Exception ex)
            {
                HandleListError(fullPath, ex);
                return Enumerable.Empty<FSItem>();
            }
        }

        /// <summary>
        /// Gets the list of items based on the specified path and optional file type filter,
        /// asynchronously. Uses the cached result if already available.
        /// </summary>
        /// <param name="fullPath">The full path to the folder.</param>
        /// <param name="fileTypeFilter">Optional array of file extensions to filter by.</param>
        /// <returns>
        /// A task that returns a list of <see cref="FSItem"/> objects.
        /// </returns>
        public override async Task<List<FSItem>> GetListAsync(string fullPath, string[] fileTypeFilter = null)
        {
            try
            {
                var items = await AddItemToCacheAsync(fullPath);
                return FilterList(items, fileTypeFilter).ToList();
            }
            catch (Exception ex)
            {
                HandleListError(fullPath, ex);
                return new List<FSItem>();
            }
        }       

        /// <summary>
        /// Adds the directory items of the specified path to the cache if not already cached,
        /// and returns the list from the cache.
        /// </summary>
        /// <param name="fullPath">The full path to the directory.</param>
        /// <returns>The list of cached <see cref="FSItem"/> objects.</returns>
        private List<FSItem> AddItemToCache(string fullPath)
        {
            // GetOrAdd may run the factory more than once under concurrent calls for the same
            // path; only one list is kept.
            return _cache.GetOrAdd(fullPath, path => base.GetList(path).ToList());
        }

        /// <summary>
        ///     Adds the item folders asynchronous.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        private async Task<List<FSItem>> AddItemToCacheAsync(string fullPath)
        {
            // Two concurrent misses can both list the folder; TryAdd keeps the first, and both
            // return the stored entry.
            if (_cache.TryGetValue(fullPath, out var cachedItems))
                return cachedItems;

            var newList = await base.GetListAsync(fullPath);
            _cache.TryAdd(fullPath, newList.ToList());

            return _cache[fullPath];
        }

        /// <summary>
        /// Filters the list of items by file type.
        /// </summary>
        /// <param name="items">List of items to filter.</param>
        /// <param name="fileTypeFilter">Array of file extensions to filter by.</param>
        /// <returns>Filtered list of <see cref="FSItem"/>.</returns>
        private IEnumerable<FSItem> FilterList(IEnumerable<FSItem> items, string[] fileTypeFilter)
        {
            return items.Where(item =>
            {
                if (fileTypeFilter == null) return true;
                
                // Items without an extension are matched on their whole lower-cased name, unlike
                // the base class, which uses only the extension.
                var ext = !string.IsNullOrEmpty(item.Extension) ? item.Extension.ToLower() : item.Name.ToLower();
                // Directories always pass the filter.
                return item.IsDirectory || fileTypeFilter.Any(f => CloudHelper.MatchesWildcard(ext, f));
            });
        }

        /// <summary>
        /// Handles the error when fetching list items fails.
        /// Triggers the OnListLoadError delegate and shows an error message.
        /// </summary>
        /// <param name="fullPath">The path being processed.</param>
        /// <param name="ex">The exception encountered.</param>
        private void HandleListError(string fullPath, Exception ex)
        {
            var connectionName = PathAndConnection.GetConnectionName(fullPath);
            // The subscriber is notified before the modal error box is shown.
            OnListLoadError?.Invoke();
            InfoBoxWPF.ShowError(ex, string.Format(Localizable.Strings.CloudConnectionError, connectionName, ex.Message));
        }

    }

}
