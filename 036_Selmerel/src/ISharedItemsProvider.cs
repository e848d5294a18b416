/*
 * Declares a lookup contract for shared items by name or file path. It also covers name lists,
 * existence checks, parameter and metadata queries, and connection database info; no
 * implementation appears here.
 */
using Selmerel.Core;

public interface ISharedItemsProvider
{
    IEnumerable<ISharedItemInfo> Items { get; }
    IEnumerable<ISharedItemInfo> AtlItems { get; }
    /// <summary>
    /// Try-pattern lookup: the bool reports success and the out value carries the item.
    /// </summary>
    bool TryGetValue(string name, out ISharedItemInfo item);
    bool TryGetValueByFilePath(string filePath, out ISharedItemInfo item);
    /// <summary>
    /// The tracker argument is optional and defaults to null, as in the other methods that take it.
    /// </summary>
    IEnumerable<string> GetParameters(string fullName, DependencyTracker tracker = null);
    IMetaObject GetSharedItemMeta(string fullName, DependencyTracker tracker = null);

    ISharedItemInfo this[string name] { get; }

    bool SharedItemExists(string fullName);

    bool SharedSourceExists(string fullName);

    bool SharedLookupExists(string fullName);

    IEnumerable<string> SharedConnectionNames { get; }

    IEnumerable<string> SharedLookUpNames { get; }

    IEnumerable<string> AllSharedSourceNames { get; }

    DatabaseInfo GetConnectionDbInfo(string fullName, DependencyTracker tracker = null);

    ICatalogSourceMetaProvider SourceMetaProvider { get; }
}
