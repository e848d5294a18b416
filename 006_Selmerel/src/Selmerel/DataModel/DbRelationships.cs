/*
 * A base collection that keeps relationships in the untyped CollectionBase list and exposes them
 * as typed relationships. Lookups either scan the list for a matching parent or child object name,
 * or read a list position stored in NameHash under a name.
 */
using System.Collections;
using System.Data;
using Selmerel.Core;

namespace Selmerel.DataModel;

public abstract class DbRelationships : System.Collections.CollectionBase, IRelationshipList,
IEnumerable<DbRelationship>
{
    protected readonly Dictionary<string, List<DbRelationship>> ParentHash = [];
    protected readonly Hashtable NameHash = [];
    protected readonly Dictionary<string, List<DbRelationship>> ChildHash = new();

    IEnumerator<DbRelationship> IEnumerable<DbRelationship>.GetEnumerator()
    {
        // Each item is cast, so an entry that is not a DbRelationship throws during enumeration.
        foreach (var item in List)
            yield return (DbRelationship)item;
    }
    
    public virtual IEnumerable<IRelationship> GetAllForChildAction(string actionName)
    {
        return this.Cast<IRelationship>().Where(item => item.ChildObjectName == actionName);
    }

    public int IndexOf(string name)
    {
        if (string.IsNullOrEmpty(name))
            return -1;

        // A Hashtable indexer returns null for a missing key, so an unknown name yields -1.
        object val = NameHash[name];
        if (val == null)
            return -1;

        return Convert.ToInt32(val);
    }

    public virtual IEnumerable<IRelationship> GetAllForParentAction(string actionName)
    {
        return this.Cast<IRelationship>().Where(item => item.ParentObjectName == actionName);
    }
    
    public int IndexOf(DbRelationship relationship)
    {
        // Compares against the underlying list, so the result is -1 when the relationship is
        // absent.
        return List.IndexOf(relationship);
    }
}
