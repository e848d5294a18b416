/*
 * Memoizes ObjectPath instances by their dotted path string and keeps per-meta pools of cleared
 * CDataObject instances for reuse. A path key is built from the object's ancestry, using a
 * CDataObject parent's own Path where one exists. GetObject and DepositObject form a recycle loop:
 * DepositObject recurses into descendants, clears the object and pools it. A later GetObject hands
 * it back with this cache attached, or returns null when the pool is empty.
 */
using System.Collections.Concurrent;

namespace Selmerel.Core;

/// <summary>
/// Caches ObjectPaths for C Data Objects
/// </summary>
public class PathCache
{
    /// <summary>
    /// A parent path with nodes "Order" and meta name "Lines" gives the key "Order.Lines".
    /// </summary>
    private readonly ConcurrentDictionary<string, ObjectPath> _Cache = new();

    /// <summary>
    /// Pools are keyed by the meta object itself.
    /// </summary>
    private readonly ConcurrentDictionary<object, ConcurrentBag<CDataObject>> CachedObjects = new();

    public ObjectPath Get(IDataObject obj)
    {
        var key = GetPathString(obj);

        if (_Cache.TryGetValue(key, out var val))
            return val;

        // A CDataObject parent's Path is extended by this meta's name. Other parents are resolved
        // recursively first.
        if (obj.Parent is CDataObject cParent)
            val = Get(cParent.Path, obj.Meta.Name);
        else if (obj.Parent != null)
            val = new ObjectPath(Get(obj.Parent), obj.Meta);
        else
            val = new ObjectPath(obj);

        _Cache.TryAdd(key, val);

        return val;
    }

    public ObjectPath Get(ObjectPath path, string addToken)
    {
        var key = $"{path}.{addToken}";

        if (_Cache.TryGetValue(key, out var val))
            return val;

        var newPath = new ObjectPath(path, addToken);

        // A failed TryAdd means another thread stored the key after the lookup; that stored
        // instance is returned so callers share it.
        if (_Cache.TryAdd(key, newPath))
            return newPath;

        // handle add race cond.
        return _Cache[key];
    }

    private string GetPathString(IDataObject obj)
    {
        var nodes = new List<string>();

        AddPathNode(obj, nodes);

        return nodes.ToDelimitedString(".");
    }

    private void AddPathNode(IDataObject obj, List<string> nodes)
    {
        // Walks up through parents until a CDataObject parent, whose Path supplies the remaining
        // nodes.
        if (obj.Parent is CDataObject cParent)
            nodes.AddRange(cParent.Path.Nodes.Select(item => item.Name));
        else if (obj.Parent != null)
            AddPathNode(obj.Parent, nodes);

        nodes.Add(obj.Meta.Name);
    }

    #region Object Caching

    public CDataObject GetObject(IMetaObject meta)
    {
        var bag = GetOrCreateBag(meta);
        var obj = bag.TryTake(out var val) ? val : null;

        // Attaches this cache to a reused object; a null result is returned as is.
        if (obj != null)
            obj.PathCache = this;

        return obj;
    }

    public void DepositObject(CDataObject obj)
    {
        // Descendants are handed back before this object is cleared.
        obj.DepositDescendents(this);
        obj.Clear();

        var bag = GetOrCreateBag(obj.Meta);

        // With one caller at a time, a bag holds at most 501 objects; further deposits are
        // dropped.
        if (bag.Count > 500)
            return; // limit number of saved objects.

        bag.Add(obj);
    }

    private ConcurrentBag<CDataObject> GetOrCreateBag(IMetaObject meta)
    {
        if (!CachedObjects.TryGetValue(meta, out var bag))
        {
            bag = [];

            // A failed TryAdd means another thread added a bag first, so the stored bag is fetched
            // below.
            if (CachedObjects.TryAdd(meta, bag))
                return bag;
        }

        // If cannot add, must have race cond.
        return CachedObjects[meta];
    }

    #endregion
}
