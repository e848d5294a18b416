using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

#pragma warning disable 1591

namespace Selmerel.DataModel
{
    [Serializable]
    public class DbMetaObjectList : CollectionBase, IDbMetaObjectList, IMetaObjectList
    {
        public event ObjectListModifiedHandler ObjectsAdded;
        public event ObjectListModifiedHandler ObjectsRemoved;
        /// <summary>
        /// Keys are usually object names, but AddReferenced stores an alias instead, so a key may
        /// differ from the stored object's Name.
        /// </summary>
        readonly Hashtable _NameHash = new Hashtable();

        /// <summary>
        /// Gets the <see cref="DbMetaObject"/> at the specified index.
        /// </summary>
        public DbMetaObject this[int index] => List[index] as DbMetaObject;

	    /// <summary>
	    /// Gets the <see cref="DbMetaObject"/> with the specified name.
	    /// </summary>
	    public DbMetaObject this[string objectName]
        {
            get
            {
                int index = IndexOf(objectName);
                if (index < 0)
                {
                    throw new DbModelException(string.Format(Messages.ObjectP0DoesNotExistInDataModel.Text, objectName));

                }

                return this[index];
            }
        }


        /// <summary>
        /// Gets the index of the object with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public int IndexOf(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }

            object o = _NameHash[name];
            if (o == null)
            {
                return -1;
            }

            return Convert.ToInt32(o);
        }

        /// <summary>
        /// Gets the alias.
        /// </summary>
        /// <param name="index">The index.</param>
        public string GetAlias(int index)
        {
            // Linear scan that returns the first key pointing at the index, or empty if there is
            // none.
            foreach (DictionaryEntry alias in _NameHash)
            {
                if (Convert.ToInt32(alias.Value) == index)
                {
                    return alias.Key.ToString();
                }
            }

            return string.Empty;
        }

        IDbMetaObject IDbMetaObjectList.this[string objectName] => this[objectName];

        IMetaObject IMetaObjectList.this[string objectName] => this[objectName];

        /// <summary>
        /// Adds the specified element to this collection.
        /// The order of the elements appended via this function is maintained internally.
        /// </summary>
        /// <param name="meta">The meta.</param>
        public int Add(DbMetaObject meta)
        {
            CheckForDuplicate(meta);
            int index = List.Add(meta);
            _NameHash[meta.Name] = index;
            ObjectsAdded?.Invoke(new EventArgs());
	        return index;
        }

        public void AddRange(IEnumerable<DbMetaObject> children)
        {
            // Unlike Add, blank names and existing names are skipped instead of causing an
            // exception.
            foreach (var item in children.Where(item => !string.IsNullOrWhiteSpace(item.Name)))
            {
                if (_NameHash.ContainsKey(item.Name))
                {
                    continue;
                }

                Add(item);
            }
        }

        void CheckForDuplicate(DbMetaObject meta)
        {
            if (Contains(meta.Name))
            {
                throw new DbModelDuplicationObjectException(string.Format(Messages.AnotherObjectWithNameP0AlreadyExists.Text, meta.Name));
            }
        }


        /// <summary>
        /// Adds the referenced.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="alias">The alias.</param>
        public int AddReferenced(DbMetaObject meta, string alias)
        {
            // No duplicate check: an existing alias is overwritten to point at the new entry.
            int index = List.Add(meta);
            _NameHash[alias] = index;
            return index;
        }

        /// <summary>
        /// Determines whether the specified name contains.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// 	<c>true</c> if the specified name contains; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        /// <summary>
        /// Gets the object for table.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="tableName">Name of the table.</param>
        public DbMetaObject GetObjectForTable(string schema, string tableName)
        {
            // With an empty schema, only the table name is matched, in any schema; the first match
            // wins.
            return this.Cast<DbMetaObject>().FirstOrDefault(meta =>
                string.IsNullOrEmpty(schema)
                    ? meta.TableName == tableName
                    : meta.TableSchema == schema && meta.TableName == tableName);
        }

        /// <summary>
        /// Removes the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public void Remove(string name)
        {
            int index = IndexOf(name);
            if (index < 0)
            {
                throw new DbModelException(string.Format(Messages.ObjectP0NotFound.Text, name));
            }

            // The requested key is removed here; OnRemoveComplete then removes the object's Name
            // and renumbers the rest.
            _NameHash.Remove(name);
            RemoveAt(index);
        }

        void ReassignHashIndexes()
        {
            for (int index = 0; index < Count; index++)
            {
                DbMetaObject element = this[index];
                if (!_NameHash.ContainsKey(element.Name))
                {
                    _NameHash[element.Name] = index;
                }
            }
        }

        void ShiftHashIndexes(int removedIndex)
        {
            foreach (object key in new ArrayList(_NameHash.Keys))
            {
                int value = Convert.ToInt32(_NameHash[key]);
                if (value == removedIndex)
                {
                    _NameHash.Remove(key);
                }
                else if (value > removedIndex)
                {
                    _NameHash[key] = value - 1;
                }
            }
        }


        protected override void OnRemoveComplete(int index, object value)
        {
            DbMetaObject element = (DbMetaObject)value;
            _NameHash.Remove(element.Name);
            ShiftHashIndexes(index);
            ReassignHashIndexes();
            ObjectsRemoved?.Invoke(new EventArgs());
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            _NameHash.Clear();
            ObjectsRemoved?.Invoke(new EventArgs());
        }
    }
}
