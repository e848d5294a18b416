/*
 * Query objects kept in list order, with two hashtables that map each name and each ID to its
 * position. A lookup by name that finds nothing asks the meta model to load the object and then
 * looks again.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    [Serializable]
    public class CPMetaQueryList : CollectionBase
    {
        /// <summary>
        /// Both hashtables must match the list positions after every Add and Remove.
        /// </summary>
        private readonly Hashtable _IdHash = new Hashtable();
        private readonly Hashtable _NameHash = new Hashtable();
        private CPMetaModel _MetaModel;

        [XmlIgnore]
        public CPMetaModel MetaModel
        {
            get { return _MetaModel; }
            set { _MetaModel = value; }
        }

        public CPMetaQueryObject this[int index]
        {
            get { return (CPMetaQueryObject) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Checks first without the lock, then again inside it, then once more after
        /// NotifyLoadMetaQueryObject, which is expected to call Add.
        /// </summary>
        public virtual CPMetaQueryObject this[string name]
        {
            get
            {
                //Attempt to access it without locking
                //It's possible the object has already been
                //added so we don't want to waste time
                int index = IndexOf(name);
                if (index >= 0)
                    return this[index];

                lock (this)
                {
                    //The object did not exist in the cache so we will need to retrieve
                    //it from the database
                    index = IndexOf(name);
                    if (index >= 0)
                        return this[index];

                    MetaModel?.NotifyLoadMetaQueryObject(name);
                    index = IndexOf(name);
                    if (index >= 0)
                        return this[index];

                    // Unlike the meta object list, which throws, this returns null when the object
                    // cannot be found.
                    return null;
                }
            }
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException on a duplicate name or ID.
        /// </summary>
        public void Add(CPMetaQueryObject obj)
        {
            int index = List.Add(obj);
            _NameHash.Add(obj.Name, index);
            _IdHash.Add(obj.ID, index);
        }

        public void Remove(string name)
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                var queryObject = (CPMetaQueryObject) List[index];
                _NameHash.Remove(name);
                _IdHash.Remove(queryObject.ID);
                RemoveAt(index);

                // RemoveAt moves every later item down one place, so their stored positions are
                // rewritten; removing position 1 of 4 moves the items at 2 and 3 to 1 and 2.
                for (int i = index; i < List.Count; i++)
                {
                    var item = (CPMetaQueryObject) List[i];
                    _NameHash[item.Name] = i;
                    _IdHash[item.ID] = i;
                }
            }
        }

        public int IndexOf(string name)
        {
            var lookup = _NameHash[name];
            if (lookup == null) return -1;

            return (int)lookup;
        }
    }
}
