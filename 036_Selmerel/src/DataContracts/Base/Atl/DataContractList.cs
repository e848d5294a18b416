/*
 * Keeps an ordered list of named items plus three lookups that must stay in step with it: a set
 * matched by name under a case-sensitive or case-insensitive comparer, a name-to-position map
 * rebuilt lazily, and an id map for items carrying a unique id. Inserts and removals made through
 * the CollectionBase list run the OnInsertComplete and OnRemoveComplete hooks, which update the
 * set and id map, mark the position map stale and raise ItemAdded or ItemRemoved. Name lookups
 * build a throwaway item from the name alone. A second static class turns items with unique ids
 * into DataTable rows and finds, updates or deletes rows by their id column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.DataContracts.Base.Atl
{
    /// <summary>
    /// Items live in the CollectionBase list, so list order is item order; the name set, position
    /// map and id map are caches that the insert and remove hooks keep in step with it.
    /// </summary>
    public class DataPrepNamedObjectList<T> : CollectionBase, IEnumerable<T> where T : INamed
    {
        #region ctor

        /// <summary>
        /// The same comparer object serves as the item comparer for the name set and the key
        /// comparer for the position map, so both treat names alike; with case-insensitive
        /// matching, for example, "Order" and "ORDER" are one name in each.
        /// </summary>
        public DataPrepNamedObjectList(bool isCaseSensitive)
        {
            var comparer = isCaseSensitive ? JaldaLinContext.Comparers.CaseSensitiveComparer : JaldaLinContext.Comparers.CaseInsensitiveComparer;

            _NameHash = new HashSet<T>(comparer as IEqualityComparer<T>);

            _NameIndexHash = new Dictionary<string, int>(comparer);
        }

        #endregion

        #region Indexers

        private T this[int index]
        {
            get => (T)List[index];
            set
            {
                // Replacing at a position removes and then inserts, so ItemRemoved and then
                // ItemAdded fire for that position, and the hooks refresh the set and id map
                // before AddValueInHash runs.
                List.RemoveAt(index);
                List.Insert(index, value);

                AddValueInHash(value);
            }
        }

        /// <summary>
        /// Reads only the id map, so a missing id raises the dictionary's KeyNotFoundException;
        /// TryGet(Guid) tests first.
        /// </summary>
        public T this[Guid guid]
        {
            get => _IdHash[guid];
        }

        private T this[string name]
        {
            get
            {
                // A null or empty name throws ArgumentNullException, while a name absent from the
                // set throws CPException with the localized not-found message.
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException(nameof(name));
                }

                if (!DoesHashContainKey(name))
                {
                    throw new CPException(string.Format(Localizable.Messages.ObjectP0NotFoundInTheList.Text, name));
                }

                TryGet(name, out var item);

                return item;
            }
            set
            {
                // The set is refreshed first, and then the position is looked up by name. An
                // existing entry is overwritten in place, and an unknown name is appended at the
                // end.
                ReplaceValueInHash(value);

                var index = IndexOf(value.Name);

                if (index >= 0)
                {
                    this[index] = value;
                }
                else
                {
                    Add(value);
                }

                _IsIndexHashStale = true;

                // Only items carrying a unique id enter the id map, and an existing entry for that
                // id is overwritten.
                if (value is IHasUniqueId { } persistableObject)
                {
                    _IdHash[persistableObject.UniqueId] = value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Delegates to the string extension with a test that a candidate name is free in the name
        /// set, so the set's comparer decides what counts as taken.
        /// </summary>
        public string GetUniqueName(string name, char characterToAppend = '\0')
        {
            return name.GetUniqueName(str => !DoesHashContainKey(str), characterToAppend);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Double-checked locking: the flag is tested again inside the lock so that two callers who
        /// both saw it stale rebuild only once.
        /// </summary>
        private void BuildIndexHash()
        {
            if (!_IsIndexHashStale) return;

            lock (_Locker)
            {
                if (!_IsIndexHashStale) return;

                // Building into a fresh dictionary and swapping the reference at the end means a
                // reader never sees a half-filled map.
                var newHash = new Dictionary<string, int>(_NameIndexHash.Comparer);

                for (int i = 0; i < Count; i++)
                {
                    var item = this[i];
                    // Items without a name get no entry, so IndexOf can't find them.
                    if (item.Name == null)
                        continue;

                    // When two items share a name under the comparer, the later position wins. For
                    // example, "a" at 0 and "A" at 2 with case-insensitive matching map to 2.
                    newHash[item.Name] = i;
                }

                _NameIndexHash = newHash;
                _IsIndexHashStale = false;
            }
        }
        #endregion


        #region Internal Methods

        /// <summary>
        /// Adds without a name check; the insert hook then stores the item in the set, replacing
        /// any entry with the same name. TryAdd is the checked form.
        /// </summary>
        private void Add(T obj)
        {
            List.Add(obj);
        }

        /// <summary>
        /// Returns the position that IList.Add reports, which is the new last index, e.g. 3 for a
        /// list that held three items.
        /// </summary>
        public int AddAndReturnIndex(T obj)
        {
            return List.Add(obj);
        }

        /// <summary>
        /// CollectionBase calls this before emptying the inner list and doesn't call
        /// OnRemoveComplete for the cleared items, so no ItemRemoved events are raised.
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();

            // The name set and id map are emptied here, and the position map is rebuilt on next use.
            _NameHash.Clear();
            _IdHash.Clear();
            _IsIndexHashStale = true;
        }

        public T Find(string name)
        {
            // Returns default(T), which is null for reference types, when the name isn't in the
            // set.
            return TryGet(name, out var item) ? item : default(T);
        }

        public bool TryGet(Guid guid, out T value)
        {
            return _IdHash.TryGetValue(guid, out value);
        }

        /// <summary>
        /// Resolves by name first and accepts that match when no id is given or the match carries
        /// the same id; otherwise it falls back to the id map alone. For example, if name "X" is
        /// found with id A but id B is asked for, the item stored under B is returned, whatever its
        /// name.
        /// </summary>
        private bool TryGet(string name, Guid id, out T value)
        {
            value = default(T);
            if (TryGet(name, out var nameHashValue) && (id == Guid.Empty || (nameHashValue is IHasUniqueId objectWithId && objectWithId.UniqueId == id)))
            {
                value = nameHashValue;
                return true;
            }

            if (_IdHash.TryGetValue(id, out var value2))
            {
                value = value2;
                return true;
            }

            return false;
        }

        public T GetValueOrDefault(string name)
        {
            return TryGet(name, out var item) ? item : default(T);
        }

        public bool TryAdd(T value)
        {
            // Duplicates are judged by the set's comparer, so with case-insensitive matching,
            // adding "ab" next to "AB" returns false.
            if (DoesHashContainKey(value))
                return false;

            Add(value);
            return true;
        }

        public void Rename(string name, Guid guid, string newName)
        {
            // Does nothing when neither the name nor the id resolves; unlike the two-name
            // overload, it doesn't check newName against names in use.
            if (TryGet(name, guid, out var current))
            {
                Rename(current, newName);
            }
        }

        public void Rename(string name, string newName)
        {
            // The check also covers a change of case only: with case-insensitive matching,
            // renaming "a" to "A" throws, since "A" is found as the item's own name.
            if (DoesHashContainKey(newName))
            {
                throw new CPException(string.Format(Localizable.Messages.CannotRenameP0_AnItemWithNameP1AlreadyExistsInTheCollection.Text, name, newName));
            }

            // Throws ArgumentNullException for an empty name and CPException when the name isn't
            // present.
            var item = this[name];

            Rename(item, newName);
        }

        private void Rename(T current, string newName)
        {
            // The entry must leave the set under its old name before Name changes, because
            // afterwards a lookup by name can no longer reach it.
            RemoveFromHash(current.Name);

            current.Name = newName;

            ReplaceValueInHash(current);

            // Positions don't change on rename, but the position map is keyed by name, so it must
            // be rebuilt.
            _IsIndexHashStale = true;
        }

        private bool CanRename(string newName)
        {
            return !DoesHashContainKey(newName);
        }

        /// <summary>
        /// For items whose Name was changed directly: looks up previousName and throws if it is
        /// absent, throws if the item's current name is already in the set, then stores the item
        /// under its current name and marks the position map stale.
        /// </summary>
        public T ObjectRenamed(string previousName)
        {
            if (!TryGet(previousName, out var renamedItem))
            {
                throw new CPException(string.Format(Localizable.Messages.AnItemWithNameP0DoesNotExistInTheCollection.Text, previousName));
            }

            if (!CanRename(renamedItem.Name))
            {
                throw new CPException(string.Format(Localizable.Messages.ItemP0CannotBeRenamedToP1_AnotherItemWithThisNameAlreadyExists.Text, previousName, renamedItem.Name));
            }

            ReplaceValueInHash(renamedItem);

            _IsIndexHashStale = true;

            return renamedItem;
        }

        /// <summary>
        /// Re-adds every item in list order through ReplaceValueInHash, so when names collide the
        /// later item ends up in the set; the id and position maps are left as they are.
        /// </summary>
        public void RebuildNameHash()
        {
            _NameHash.Clear();
            foreach (T item in this)
            {
                ReplaceValueInHash(item);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from OnInsertComplete with the item's position, after the set and id map are
        /// updated; items with a null name, or of another type, raise nothing.
        /// </summary>
        public event EventHandler<NamedObjectListEventArgs<T>> ItemAdded;

        private void RaiseItemAddedEvent(int index, T item)
        {
            ItemAdded?.Invoke(this, new NamedObjectListEventArgs<T>(index, item));
        }

        /// <summary>
        /// Raised from OnRemoveComplete after the item has left the set and id map.
        /// </summary>
        public event EventHandler<NamedObjectListEventArgs<T>> ItemRemoved;

        private void RaiseItemRemovedEvent(int index, T item)
        {
            ItemRemoved?.Invoke(this, new NamedObjectListEventArgs<T>(index, item));
        }

        #endregion

        #region List Methods

        /// <summary>
        /// A linear search of the inner list using the item's Equals, not the name map.
        /// </summary>
        public int IndexOf(T value) => List.IndexOf(value);

        /// <summary>
        /// Goes through List so the insert hook runs; items after index shift by one, which is why
        /// the hook marks the position map stale.
        /// </summary>
        public void Insert(int index, T value) => List.Insert(index, value);

        /// <summary>
        /// No duplicate check; each item takes the same path as Add and raises its own ItemAdded.
        /// </summary>
        public void AddRange(IEnumerable<T> list)
        {
            foreach (var item in list)
            {
                Add(item);
            }
        }

        #endregion


        #region Removal

        /// <summary>
        /// Returns the index of an item with the given name, or -1 if none is found.
        /// </summary>
        private int IndexOf(string name)
        {
            // build the index if it's out of date
            if (_IsIndexHashStale)
                BuildIndexHash();

            // quick guards
            if (string.IsNullOrWhiteSpace(name))
                return -1;

            if (_NameIndexHash.TryGetValue(name, out var index))
                return index;

            return -1;
        }

        /// <summary>
        /// A name that isn't found gives -1, which RemoveAt rejects with
        /// ArgumentOutOfRangeException; the callers in this class pass names of items they have
        /// already resolved.
        /// </summary>
        private void Remove(string name)
        {
            var index = IndexOf(name);
            RemoveAt(index);
        }

        public void RemoveIfExists(string name)
        {
            // Unlike Remove(string), a missing or blank name is ignored.
            var index = IndexOf(name);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        public void RemoveAll(Func<T, bool> filter)
        {
            // Walking from the end keeps unvisited positions valid. For example, with three items
            // matching at 0 and 2, removing 2 first leaves 0 where it was.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (filter.Invoke(this[i]))
                {
                    RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removal is by item equality through the inner list, not by name.
        /// </summary>
        public void RemoveRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                Remove(item);
            }
        }
        #endregion

        #region Assignment

        public T[] ToArray()
        {
            var arr = new T[Count];

            for (var i = 0; i < Count; i++)
            {
                arr[i] = this[i];
            }

            return arr;
        }

        public void Replace(T item)
        {
            // The existence check goes through the position map, rebuilding it first if stale, and
            // the replacement then lands at that same position.
            if (IndexOf(item.Name) < 0)
            {
                throw new CPException(string.Format(Localizable.Messages.ItemP0DoesNotExistInTheCollectionAndCannotBeReplaced.Text, item.Name));
            }

            this[item.Name] = item;

            _IsIndexHashStale = true;
        }

        /// <summary>
        /// Going through List runs OnRemoveComplete, which updates the caches and raises
        /// ItemRemoved.
        /// </summary>
        private void Remove(T value)
        {
            List.Remove(value);

            _IsIndexHashStale = true;
        }

        public void Remove(Guid guid)
        {
            // An empty id is ignored, as is an id with no entry.
            if (guid == Guid.Empty)
                return;

            if (_IdHash.TryGetValue(guid, out var value))
            {
                Remove(value.Name);
            }
        }

        public void Remove(string name, Guid guid)
        {
            // Resolves with the name-then-id rule of TryGet(name, id) and removes the resolved
            // item by its own name, which can differ from the name passed in.
            if (TryGet(name, guid, out var value))
            {
                Remove(value.Name);
            }
        }

        public bool Contains(Guid guid) => _IdHash.ContainsKey(guid);

        /// <summary>
        /// Clears the item's name from the set and its id from the id map before raising
        /// ItemRemoved, so handlers see the caches without it.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            var item = (T)value;

            // Remove the item from Name Hash by item's name for now.
            //
            RemoveFromHash(item.Name);

            // Rebuild Index Hash next time someone requires the same.
            //
            _IsIndexHashStale = true;

            if ((value is IHasUniqueId persistableObject) && _IdHash.ContainsKey(persistableObject.UniqueId))
            {
                _IdHash.Remove(persistableObject.UniqueId);
            }

            RaiseItemRemovedEvent(index, item);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            // Values that aren't T, or that have a null name, stay in the list but are kept out of
            // the set and id map and raise no event.
            if (!(value is T namedObject))
            {
                return;
            }

            if (namedObject.Name == null)
            {
                return;
            }

            // Removing first and then calling ReplaceValueInHash makes the newest item the set's
            // entry for its name. For example, inserting a second "Total" replaces the first in
            // the set while both stay in the list.
            RemoveFromHash(namedObject.Name);

            if (value is IHasUniqueId persistableObject)
            {
                _IdHash[persistableObject.UniqueId] = namedObject;
            }

            ReplaceValueInHash(namedObject);

            _IsIndexHashStale = true;

            RaiseItemAddedEvent(index, namedObject);
        }

        #endregion

        #region Sorting

        public void Sort(System.Collections.IComparer comparer)
        {
            // Sorting the inner list bypasses the CollectionBase hooks, so no events fire; only
            // positions change, hence only the position map goes stale.
            InnerList.Sort(comparer);
            _IsIndexHashStale = true;
        }

        #endregion

        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<T>)this).GetEnumerator();

        /// <summary>
        /// Reads by position and rereads Count at each step, with no check for changes made during
        /// enumeration.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        #endregion

        #region Hash Methods

        /// <summary>
        /// Removal is by a throwaway item carrying the name, so the set's comparer must treat items
        /// with equal names as equal.
        /// </summary>
        private void RemoveFromHash(string keyName)
        {
            if (DoesHashContainKey(keyName))
            {
                _NameHash.Remove(GetDummyItemWithName(keyName));
            }
        }

        private void RemoveFromHash(T keyName)
        {
            if (DoesHashContainKey(keyName))
            {
                _NameHash.Remove(GetDummyItemWithName(keyName.Name));
            }
        }

        private bool DoesHashContainKey(string keyName)
        {
            return _NameHash.Contains(GetDummyItemWithName(keyName));
        }

        private bool DoesHashContainKey(T item)
        {
            return _NameHash.Contains(GetDummyItemWithName(item.Name));
        }

        /// <summary>
        /// Keeps an existing entry with that name, unlike ReplaceValueInHash, which swaps it for
        /// the new item.
        /// </summary>
        private void AddValueInHash(T objectValue)
        {
            if (!DoesHashContainKey(objectValue))
            {
                _NameHash.Add(objectValue);
            }
        }

        private void ReplaceValueInHash(T objectValue)
        {
            // The HashSet Add method does not replace an existing item if an equal item exists in set.
            // In order to Add an equal item, we will have to first remove the existing item from HashSet.
            RemoveFromHash(objectValue);

            _NameHash.Add(objectValue);
        }

        /// <summary>
        /// Returns the instance stored in the set, not the throwaway item used for the lookup.
        /// </summary>
        public bool TryGet(string name, out T value)
        {
            return _NameHash.TryGetValue(GetDummyItemWithName(name), out value);
        }

        /// <summary>
        /// T needs a public constructor taking a single string, or Activator throws
        /// MissingMethodException; a new item is created on every name lookup.
        /// </summary>
        private T GetDummyItemWithName(string name)
        {
            return (T)Activator.CreateInstance(typeof(T), new[] { name });
        }
        #endregion

        #region Fields

        /// <summary>
        /// Guards only the position-map rebuild; the other caches are updated without it.
        /// </summary>
        private readonly object _Locker = new object();

        private readonly HashSet<T> _NameHash;
        /// <summary>
        /// Set by every change that can move items or alter names, and read by IndexOf, which
        /// rebuilds the map on demand.
        /// </summary>
        private bool _IsIndexHashStale;
        private Dictionary<string, int> _NameIndexHash;

        /// <summary>
        /// Holds only items implementing IHasUniqueId, keyed by their id.
        /// </summary>
        private Dictionary<Guid, T> _IdHash = new ();

        #endregion
    }
}

namespace Selmerel.DataContracts.Base
{
    public static class UniqueItemsListExtensionMethods
    {
        #region Extension Methods

        /// <summary>
        /// Creates a data table with columns defined in the first parameter and rows populated with values contained within the second parameter.
        /// </summary>
        /// <param name="data">An enumerable of items containing the data to be used to populate the data table rows.</param>
        /// <param name="columns">An array of data columns. The property names of the items in the data enumerable must match the column names.</param>
        /// <returns>A data table adhering to the rules specified in the parameters.</returns>
        public static DataTable ToDataTable(this IEnumerable<IHasUniqueId> data, DataColumn[] columns)
        {
            var table = new DataTable();
            // A DataColumn can belong to only one table, so columns already in another table make
            // AddRange throw.
            table.Columns.AddRange(columns);

            return BuildDataTable(data, table);
        }

        /// <summary>
        /// Updates the data table row with the same unique ID with the values of the input IHasUniqueId
        /// </summary>
        /// <param name="dt">Datatable where update is required.</param>
        /// <param name="updatedRelationship">IHasUniqueId containing updated values.</param>
        public static void UpdateDataTableRow(this DataTable dt, IHasUniqueId updatedRelationship)
        {
            var row = dt.FindDataTableRow(updatedRelationship);

            // A missing row is ignored, and the new values aren't committed with AcceptChanges
            // here.
            if (row == null) return;

            foreach (DataColumn column in dt.Columns)
            {
                // Null values are stored as DBNull.Value, as DataRow requires.
                row[column.ColumnName] = updatedRelationship.GetValue(column.ColumnName) ?? DBNull.Value;
            }
        }

        public static void DeleteDataTableRow(this DataTable dt, IHasUniqueId updatedRelationship)
        {
            var rowToRemove = dt.FindDataTableRow(updatedRelationship);

            if (rowToRemove != null)
                dt.Rows.Remove(rowToRemove);

            // Runs even when no row matched, committing every pending change in the table,
            // including earlier updates.
            dt.AcceptChanges();
        }

        /// <summary>
        /// Finds a data table row with the unique ID of the input IHasUniqueId
        /// </summary>
        /// <param name="dt">Datatable where search is required.</param>
        /// <param name="relationship">IHasUniqueId containing reference values.</param>
        /// <returns>The data row whose unique ID matches the input IHasUniqueId.</returns>
        private static DataRow FindDataTableRow(this DataTable dt, IHasUniqueId relationship)
        {
            // The id column must hold Guid values: Field<Guid> throws on DBNull, and
            // SingleOrDefault throws when two rows share the id.
            return dt.AsEnumerable().SingleOrDefault(r => r.Field<Guid>(Localizable.Strings.UniqueID).ToString() == relationship.UniqueId.ToString());
        }

        #region Private Methods

        /// <summary>
        /// Adds data from a given set into a specified schema of a specified data table.
        /// </summary>
        /// <param name="data">Data (objects) to be added to the table (schema).</param>
        /// <param name="table">Table where schema and data will be added.</param>
        /// <returns>A data table containing the supplied data for the supplied schema.</returns>
        private static DataTable BuildDataTable(this IEnumerable<IHasUniqueId> data, DataTable table)
        {
            // A null sequence leaves the table with its columns and no rows.
            if (data == null)
                return table;

            var columns = table.Columns;

            foreach (var item in data)
            {
                var row = table.NewRow();

                foreach (DataColumn column in columns)
                {
                    // Each column's name selects the value read from the item, and nulls become
                    // DBNull.Value.
                    row[column.ColumnName] = item.GetValue(column.ColumnName) ?? DBNull.Value;
                }

                table.Rows.Add(row);
            }

            return table;
        }

        #endregion

        #endregion
    }
}
