using System.Collections;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

/// <summary>
/// Provides collection of uniquely named objects with both list and key access, like <see cref="NameValueCollection"/>.
/// The list and the integer indexer use 0-based index, which is consistent with .Net conventions.
/// </summary>
/// <remarks>
/// This collection is thread safe for read operations making it lock free when used concurrently. All write operations, however,
/// must be externally synchronized. Once the collection getting populated is populated with all the unique ids, it should be used
/// as is for read operations and should be avoid mutating it with write operations. In case if this requirement cannot be ensured,
/// the concurrent read accesses should be synchronized externally. One example of such use case is in place string conversion within
/// transformation step. In this case we must create a locally scoped copy of the collection object and then add unique ids in it locally
/// before using it. This way other threads that may have access to the reference of the original collection object are not affected.
/// </remarks> 
[Serializable]
public class NamedObjectList<T> : CollectionBase, IEnumerable<T> where T : INamed
{
    /// <summary>
    /// Name-to-item lookup, kept in step with the list by the OnInsertComplete and OnRemoveComplete
    /// hooks. Items with a null Name never enter it.
    /// </summary>
    private readonly Dictionary<string, T> _NameHash;

    /// <summary>
    /// Set by every change that can move items or alter names. IndexOf then rebuilds the
    /// name-to-position table lazily.
    /// </summary>
    private bool _IsIndexHashStale;
    private Dictionary<string, int> _NameIndexHash;

    /// <summary>
    /// Guards only the lazy rebuild of the position table; every other write relies on external
    /// synchronization.
    /// </summary>
    private readonly object _Locker = new();

    /// <summary>
    /// Holds only items that implement IHasUniqueId.
    /// </summary>
    private Dictionary<Guid, T> _IdHash = new();

    #region Ctor
    public NamedObjectList(bool isCaseSensitive)
    {
        // Both name tables share one comparer, so name lookups and position lookups agree on case.
        var nameComparer = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveComparer : JaldaLinContext.Comparers.CaseInsensitiveComparer;
        _NameHash = new Dictionary<string, T>(nameComparer);
        _NameIndexHash = new Dictionary<string, int>(nameComparer);
    }

    public NamedObjectList(IEnumerable<T> list, bool isCaseSensitive = true) : this(isCaseSensitive)
    {
        AddRange(list);
    }

    public NamedObjectList() : this(true)
    {
    }
    #endregion

    #region Indexers

    // Index readonly as this class is only expected to be read but not be modified.
    // This means the items should be added to the hash dictionaries before the object is put in use.
    public T this[int index]
    {
        get => (T)List[index];
        set
        {
            // Setting through CollectionBase does not raise OnInsertComplete, so the name entry
            // for the new value is written here directly. The replaced item's name and id entries
            // are dropped and positions are marked stale.
            var old = (T)List[index];
            List[index] = value;
            if (old?.Name != null)
            {
                _NameHash.Remove(old.Name);
            }

            if (old is IHasUniqueId oldIdObj)
            {
                _IdHash.Remove(oldIdObj.UniqueId);
            }

            if (value is IHasUniqueId newIdObj)
            {
                _IdHash[newIdObj.UniqueId] = value;
            }

            _IsIndexHashStale = true;
            // hash should only be unique for new objects being added and should not be tempered with. 
            // All the uniqueness should be checked before hand while populating the collection for the first time.
            // Since this class is expected to be read only, we don't intend to modify the collection itself. Thus
            // frequently checking for uniqueness is just a waste.
            _NameHash[value.Name] = value;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown id; use TryGet or Contains to probe.
    /// </summary>
    public T this[Guid guid] => _IdHash[guid];

    /// <summary>
    /// Please use Add(), Remove() and similar APIs for any 
    /// operation that's trying to modify the collection.
    /// </summary>
    public T this[string name]
    {
        get
        {
            if (name.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(name));
            }

            // An unknown name raises CPException with a localized message rather than
            // KeyNotFoundException.
            if (!_NameHash.ContainsKey(name))
            {
                throw new CPException(string.Format(Messages.ObjectP0NotFoundInTheList.Text, name));
            }

            return _NameHash[name];
        }

        set
        {
            _NameHash[name] = value;
            // The slot is found by value.Name. A match is overwritten in place; otherwise the
            // value is appended and the insert hook fills its hashes.
            var idx = IndexOf(value.Name);
            if (idx >= 0)
            {
                this[idx] = value;
            }
            else
            {
                Add(value);
            }

            _IsIndexHashStale = true;

            // The id entry is refreshed here for both paths.
            if (value is IHasUniqueId idObj)
            {
                _IdHash[idObj.UniqueId] = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Gets a unique name by appending _001, _002 etc. Contained Names / Ids are looked up via name matching.
    /// (This does not guarantee that the referenced objects actually exist in the model, only that their names are unique).
    /// </summary>
    /// <param name="name">Current name</param>
    /// <param name="characterToAppend">Character to use on the right side of the name to ensure uniqueness.</param>
    /// <returns></returns>
    public string GetUniqueName(string name, char characterToAppend = default)
    {
        // Candidates are tested with Contains, so uniqueness follows this list's case sensitivity.
        return name.GetUniqueName(str => !Contains(str), characterToAppend);
    }

    private void BuildIndexHash()
    {
        // double-check to avoid unnecessary rebuild of index while acquiring lock
        if (!_IsIndexHashStale)
        {
            return;
        }

        lock (_Locker)
        {
            if (!_IsIndexHashStale)
            {
                return;
            }

            // Built into a fresh dictionary and swapped in whole, so readers never see a
            // half-filled table. With duplicate names the last position wins: items A, B, A map A
            // to 2.
            var indexHash = new Dictionary<string, int>(_NameHash.Comparer);
            for (var i = 0; i < Count; i++)
            {
                var item = this[i];
                if (item.Name is { } name)
                {
                    indexHash[name] = i;
                }
            }

            _NameIndexHash = indexHash;
            // Cleared only after the new table is assigned, so the flag never reads fresh while
            // the old table is still in place.
            _IsIndexHashStale = false;
        }
    }

    /// <summary>
    /// Adds an object to the end of the <see cref="NamedObjectList{T}"/>.
    /// </summary>
    /// <param name="obj">The Object to be added to the end of the <see cref="NamedObjectList{T}"/>. 
    /// The value can be null for reference types.</param>
    public void Add(T obj)
    {
        // CollectionBase validation rejects a null item with ArgumentNullException. A duplicate
        // name is not refused: the newer item takes over the name entry.
        List.Add(obj);
    }

    /// <summary>
    /// Adds an object to the end of the <see cref="NamedObjectList{T}"/>.
    /// </summary>
    /// <param name="obj">The object to be added to the end of the <see cref="NamedObjectList{T}"/>. 
    /// The value can be null for reference types.</param>
    /// <returns>Returns the index at which the value has been added.</returns>
    public int AddAndReturnIndex(T obj)
    {
        return List.Add(obj);
    }

    /// <summary>
    /// Removes the elements of the specified collection from the <see cref="NamedObjectList{T}"/>.
    /// </summary>
    /// <param name="items">The collection whose elements will be removed from the <see cref="NamedObjectList{T}"/>.</param>
    public void RemoveRange(IEnumerable<T> items)
    {
        // Each item goes through Remove(T), which throws ArgumentException for an item not in the
        // list. Items removed before that stay removed.
        foreach (var item in items)
        {
            Remove(item);
        }
    }

    /// <summary>
    /// Writes the items of this collection into a new array that it creates.
    /// </summary>
    /// <returns>An array containing the objects.</returns>
    public T[] ToArray()
    {
        var items = new T[Count];
        for (var i = 0; i < Count; i++)
        {
            items[i] = this[i];
        }

        return items;
    }

    /// <summary>
    /// Clears the hash tables when the collection is cleared.
    /// </summary>
    protected override void OnClear()
    {
        base.OnClear();
        // Runs before the inner list is emptied; the stale flag makes the next IndexOf rebuild an
        // empty position table.
        _NameHash.Clear();
        _IdHash.Clear();
        _IsIndexHashStale = true;
    }

    /// <summary>
    /// Tries to find the element with specified name.
    /// </summary>
    /// <param name="name">The name of the <see cref="T:Selmerel.Core.INamed">element</see> to locate. The value can be null.</param>
    /// <param name="value">True if element found, false otherwise.</param>
    /// <returns></returns>
    public bool TryGet(string name, out T value)
    {
        // A null name throws ArgumentNullException from the dictionary; only the string indexer
        // and IndexOf check for null first.
        return _NameHash.TryGetValue(name, out value);
    }

    /// <summary>
    ///         Locates the element with specified name.
    /// </summary>
    /// <param name="name">The name of the <see cref="T:Selmerel.Core.INamed">object</see> to locate. The value can be null.</param>
    public virtual T Find(string name)
    {
        return TryGet(name, out var item) ? item : default;
    }

    /// <summary>
    /// Tries to find the element with specified id.
    /// </summary>
    /// <param name="guid">The id of the <see cref="T:Selmerel.Core.INamed">element</see> to locate. The value can be null.</param>
    /// <param name="value">True if element found, false otherwise.</param>
    /// <returns></returns>
    public bool TryGet(Guid guid, out T value)
    {
        return _IdHash.TryGetValue(guid, out value);
    }

    public bool TryGet(string name, Guid id, out T value)
    {
        value = default;
        // A name match counts when no id is given or the ids agree. Otherwise the id lookup
        // decides, so an item whose name changed is still found by id.
        if (TryGet(name, out var namedValue) && ((id == Guid.Empty) || (namedValue is IHasUniqueId && ((IHasUniqueId)namedValue).UniqueId == id)))
        {
            value = namedValue;
            return true;
        }
        else if (_IdHash.TryGetValue(id, out var iDValue))
        {
            value = iDValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the value of the item with the specified name. If the item does not exist, returns the
    /// default value of type TValue.
    /// </summary>
    /// <param name="name">The name of the element to return.</param>
    public T GetValueOrDefault(string name)
    {
        return TryGet(name, out var value) ? value : default;
    }

    /// <summary>
    /// Try add a value, if it isn't already
    /// </summary>
    /// <returns></returns>
    public bool TryAdd(T value)
    {
        // Duplicates are judged by name, not by reference; the existing item is kept.
        if (Contains(value))
        {
            return false;
        }

        Add(value);
        return true;
    }

    /// <summary>
    /// Changes name of an item in the hash table. Used when name of the item is changed. 
    /// </summary>
    /// <param name="name">Current name to be changed</param>
    /// <param name="guid">Guid of the object</param>
    /// <param name="newName">New name for the item in the hash</param>
    public void Rename(string name, Guid guid, string newName)
    {
        // Does nothing when no item matches. Unlike Rename(name, newName), it does not check
        // whether newName is taken.
        if (TryGet(name, guid, out var current))
        {
            Rename(current, newName);
        }
    }

    /// <summary>
    /// Changes name of an item in the hash table. Used when name of the item is changed. 
    /// </summary>
    /// <param name="name">Current name to be changed</param>
    /// <param name="newName">New name for the item in the hash</param>
    public void Rename(string name, string newName)
    {
        // The clash check comes first, so a taken newName fails before a missing name does.
        if (Contains(newName))
        {
            throw new CPException(string.Format(Messages.CannotRenameP0_AnItemWithNameP1AlreadyExistsInTheCollection.Text,
                name, newName));
        }

        var current = this[name];
        Rename(current, newName);
    }

    private void Rename(T current, string newName)
    {
        // The old key must be removed while current.Name still holds it. The id entry stays valid
        // because the id does not change.
        _NameHash.Remove(current.Name);
        current.Name = newName;
        _NameHash[newName] = current;
        _IsIndexHashStale = true;
    }

    public bool CanRename(T item, string newName)
    {
        // The item itself is not consulted. In a case-insensitive list, renaming "abc" to "ABC" is
        // refused because the name matches the item.
        return !Contains(newName);
    }

    /// <summary>
    /// Updates the object in the hash table for the new name. If the object has already been located by the same name and you do not wish to 
    /// traverse the collection again to look up the object, the resulting object can be used and passed to the other update methods.
    /// </summary>
    /// <param name="previousName">The previous name of the object.</param>
    /// <returns>The <see cref="INamed"/> object.</returns>
    public T ObjectRenamed(string previousName)
    {
        // Expects the caller to have changed item.Name already; the item is still keyed under
        // previousName.
        if (!TryGet(previousName, out var item))
        {
            throw new CPException(string.Format(Messages.AnItemWithNameP0DoesNotExistInTheCollection.Text,
                previousName));
        }

        // If the new name equals previousName under this list's comparer, the old key belongs to
        // this item, so the clash check is skipped.
        if (!_NameHash.Comparer.Equals(previousName, item.Name) && !CanRename(item, item.Name))
        {
            throw new CPException(string.Format(
                Messages.ItemP0CannotBeRenamedToP1_AnotherItemWithThisNameAlreadyExists.Text, previousName, item.Name));
        }

        _NameHash.Remove(previousName);
        _NameHash[item.Name] = item;
        _IsIndexHashStale = true;

        return item;
    }

    /// <summary>
    /// Rebuilds the name hash table. Use only if you have actually changed the name of an element. Remove/Add rebuild this table anyway. And using this method repeatedly will
    /// lead to considerably slower performance.
    /// And update name of any contained element that may have changed.
    /// </summary>
    public void RebuildNameHash()
    {
        // Rebuilds only the name table; positions and ids are left as they are. A null Name makes
        // the dictionary throw, and duplicates keep the last item.
        _NameHash.Clear();

        foreach (T obj in this)
        {
            _NameHash[obj.Name] = obj;
        }
    }

    /// <summary>
    /// Returns the index at which <param name="value"/> is present in the list.
    /// </summary>
    /// <param name="value">The <see cref="T:Selmerel.Core.INamed">element</see> whose index to locate.</param>
    /// <returns>Index where the element is located. -1 if the element is not found.</returns>
    public int IndexOf(T value)
    {
        // Linear search by equality, unlike the name overload.
        return List.IndexOf(value);
    }

    /// <summary>
    /// Insert an element at the specified index.
    /// </summary>
    /// <param name="index">Zero-based index at which to insert the value</param>
    /// <param name="value">Element to be inserted</param>
    public void Insert(int index, T value)
    {
        // The insert hook marks positions stale because every later item shifts up by one.
        List.Insert(index, value);
    }

    public void AddRange(IEnumerable<T> list)
    {
        foreach (var item in list)
        {
            Add(item);
        }
    }

    /// <summary>
    /// Returns the index at the <see cref="T:Selmerel.Core.INamed">element</see> specified with this name.
    /// </summary>
    /// <param name="name">Name of the <see cref="T:Selmerel.Core.INamed">element</see> whose index to return. The value can be null</param>
    public int IndexOf(string name)
    {
        if (_IsIndexHashStale)
        {
            BuildIndexHash();
        }

        // Blank names always give -1, even if an item carries a whitespace-only name.
        if (string.IsNullOrWhiteSpace(name))
        {
            return -1;
        }

        return _NameIndexHash.GetValueOrDefault(name, -1);
    }

    /// <summary>
    /// Removes the element with the specified name.
    /// </summary>
    public void Remove(string name)
    {
        var idx = IndexOf(name);
        // An unknown name gives -1, and RemoveAt then throws ArgumentOutOfRangeException. Use
        // RemoveIfExists when the name may be absent.
        RemoveAt(idx);
    }

    public void RemoveIfExists(string name)
    {
        var idx = IndexOf(name);
        if (idx >= 0)
        {
            RemoveAt(idx);
        }
    }

    /// <summary>
    /// Removes all elements that match the given filter expression.
    /// </summary>
    /// <param name="filter">Predicate to evaluate each item against. If the predicate matches, the item is removed from the collection.</param>
    public void RemoveAll(Func<T, bool> filter)
    {
        // Runs backwards so a removal only shifts items already checked. Going forward, removing
        // index 2 would move index 3 into slot 2 and skip it.
        for (var i = Count - 1; i >= 0; i--)
        {
            if (filter(this[i]))
            {
                RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Replaces the current <see cref="T:Selmerel.Core.INamed">element</see> with the specified element. The replacement is done by 
    /// the name of <see cref="T:Selmerel.Core.INamed">elements</see>. 
    /// </summary>
    /// <param name="item">Element to replace with.</param>
    public void Replace(T item)
    {
        // Checked first because the string indexer setter would append an unknown item instead of
        // failing.
        var idx = IndexOf(item.Name);
        if (idx < 0)
        {
            throw new CPException(string.Format(Messages.ItemP0DoesNotExistInTheCollectionAndCannotBeReplaced.Text,
                item.Name));
        }

        this[item.Name] = item;

        _IsIndexHashStale = true;
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the <see cref="T:Selmerel.Core.NamedObjectList`1" />.
    /// </summary>
    /// <param name="value">The <see cref="T:Selmerel.Core.INamed" /> object to remove from the <see cref="T:Selmerel.Core.NamedObjectList`1" />.</param>
    public void Remove(T value)
    {
        // CollectionBase throws ArgumentException when the item is not in the list.
        List.Remove(value);
        _IsIndexHashStale = true;
    }


    /// <summary>
    /// Removes the element with the specified Guid.
    /// </summary>
    public void Remove(Guid guid)
    {
        if (guid == Guid.Empty)
        {
            return;
        }

        if (_IdHash.TryGetValue(guid, out var value))
        {
            // Removal goes by name, so it relies on the name and position tables pointing at this
            // item.
            Remove(value.Name);
        }
    }

    public void Remove(string name, Guid guid)
    {
        if (TryGet(name, guid, out var current))
        {
            Remove(current.Name);
        }
    }

    /// <summary>
    /// Determines whether an <see cref="T:Selmerel.Core.INamed">element</see> exists with the specified name.
    /// </summary>
    /// <param name="name">The name of the <see cref="T:Selmerel.Core.INamed">element</see> to search for. This value can be null.</param>
    public bool Contains(string name)
    {
        return _NameHash.ContainsKey(name);
    }

    /// <summary>
    /// Determines whether an element is in the <see cref="T:Selmerel.Core.NamedObjectList`1" />.
    /// </summary>
    /// <param name="item">The <see cref="T:Selmerel.Core.INamed" /> object to locate in the <see cref="T:Selmerel.Core.NamedObjectList`1" />. The value can be null for reference types.</param>
    public bool Contains(T item)
    {
        // Matches by name, so a different object with the same name counts as contained.
        return _NameHash.ContainsKey(item.Name);
    }

    public bool Contains(Guid guid)
    {
        return _IdHash.ContainsKey(guid);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
        var item = (T)value;
        if (_NameHash.ContainsKey(item.Name))
        {
            _NameHash.Remove(item.Name);
        }

        // Later items shift down by one, so positions must be rebuilt.
        _IsIndexHashStale = true;

        if (value is IHasUniqueId && _IdHash.ContainsKey(((IHasUniqueId)value).UniqueId))
        {
            _IdHash.Remove(((IHasUniqueId)value).UniqueId);
        }
    }

    /// <summary>
    /// Updates the hash tables after an element is inserted in the collection.
    /// </summary>
    protected override void OnInsertComplete(int index, object value)
    {
        var item = value is T obj ? obj : default;

        // Items without a name stay in the list but are left out of both the name table and the id
        // table.
        if (item?.Name == null)
        {
            return;
        }

        if (_NameHash.ContainsKey(item.Name))
        {
            _NameHash.Remove(item.Name);
        }

        if (value is IHasUniqueId)
        {
            _IdHash[((IHasUniqueId)value).UniqueId] = item;
        }

        _NameHash[item.Name] = item;
        _IsIndexHashStale = true;
    }

    /// <summary>
    /// Sorts the element in the entire <see cref="T:Selmerel.Core.NamedObjectList`1" /> using comparer.  
    /// </summary>
    /// <param name="comparer">The ICompare interface implementation to use when comparing elements.-or- null to use the default Comparer.</param>
    public void Sort(IComparer comparer)
    {
        // Sorts the inner list directly, bypassing the CollectionBase hooks. Names and ids are
        // unaffected; only positions go stale.
        InnerList.Sort(comparer);
        _IsIndexHashStale = true;
    }

    /// <summary>
    /// Both come from the name table. They follow dictionary order, not list order, and omit
    /// unnamed items and older duplicates.
    /// </summary>
    public IEnumerable<string> Keys => _NameHash.Keys;

    public IEnumerable<T> Values => _NameHash.Values;

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<T>)this).GetEnumerator();
    }

    /// <summary>
    /// Typed, so that foreach over the list gives T rather than the object of CollectionBase.
    /// </summary>
    public new IEnumerator<T> GetEnumerator()
    {
        // Walks by position with no version check, so changes during enumeration are not detected.
        // A removal shifts the next item into the current slot, and that item is skipped.
        for (var i = 0; i < Count; i++)
        {
            yield return this[i];
        }
    }
}
