using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Transactions;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Cache of meta objects with a name to position index; lookups by name fall back to asking the
    /// model to load missing objects.
    /// </summary>
    [Serializable]
    public class CPMetaObjectList : CollectionBase, IDbMetaObjectList
    {
        /// <summary>
        /// Maps a name or alias to a position in List; it must be kept in step with List on every
        /// add and remove.
        /// </summary>
        protected Hashtable _IndexHash = new Hashtable();
        private CPMetaModel _MetaModel;

        [XmlIgnore]
        public CPMetaModel MetaModel
        {
            get { return _MetaModel; }
            set { _MetaModel = value; }
        }

        public CPMetaObject this[int index]
        {
            get { return (CPMetaObject) List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Double checked lookup: the first probe runs without a lock for the common cached case,
        /// and the second probe under the lock stops two threads from loading the same object.
        /// </summary>
        public virtual CPMetaObject this[string name]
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

                    //The object was not found in first iteration so call the model to give 
                    //it a chance to finish loading the object
                    MetaModel?.NotifyLoadMetaObject(name);
                    index = IndexOf(name);

                    //We still didn't locate the requested object so we just return throw
                    //an exception
                    if (index >= 0)
                        return this[index];

                    // Unlike the query list, a missing object is never returned as null here, so
                    // derived lists' null checks do not normally fire.
                    throw new CPMetaItemLoadingException(
                       string.Format(Selmerel.Localization.Localizable.Messages.MetaObjectP0NotFound.Text, name));
                }
            }
        }

        public void Add(CPMetaObject meta)
        {
            lock (this)
            {
                List.Add(meta);
                // Hashtable.Add throws on a duplicate name, but the object has already been
                // appended to List by then, leaving an entry with no index.
                _IndexHash.Add(meta.Name, List.Count - 1);
            }
        }

        public void Remove(string name)
        {
            var index = IndexOf(name);
            if (index >= 0)
            {
                _IndexHash.Remove(name);
                RemoveAt(index);

                // Removing shifts every later item down one place, so the stored positions above
                // it are rewritten.
                AdjustIndexes(index);
            }
        }

        private void AdjustIndexes(int removed)
        {
            // Every key above the removed position, whether a name or an alias, moves down one
            // place.
            foreach (var key in new ArrayList(_IndexHash.Keys))
            {
                var index = (int)_IndexHash[key];
                if (index > removed)
                    _IndexHash[key] = index - 1;
            }
        }

        /// <summary>
        /// Stores the object under an alias rather than its own name, so the same meta object can
        /// be referenced more than once under different names.
        /// </summary>
        public void AddReferenced(string alias, CPMetaObject meta)
        {
            lock (this)
            {
                List.Add(meta);
                _IndexHash.Add(alias, List.Count - 1);
            }
        }

        /// <summary>
        /// Linear reverse lookup over all keys; returns null when no key maps to the position.
        /// </summary>
        public string GetAlias(int index)
        {
            foreach (string alias in _IndexHash.Keys)
            {
                if (_IndexHash[alias] != null && (int) _IndexHash[alias] == index)
                    return alias;
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for an unknown name; Hashtable returns null for a missing key rather than
        /// throwing.
        /// </summary>
        public int IndexOf(string name)
        {
            var lookup = _IndexHash[name];
            if (lookup is null)
                return -1;

            return (int)lookup;
        }

        //interface implementation for IMetaObjectList
        IMetaObject IMetaObjectList.this[string objectName] => this[objectName];

        IDbMetaObject IDbMetaObjectList.this[string objectName] => this[objectName];
    }

    /// <summary>
    /// Child list of one parent object; the parent is used only for the error message.
    /// </summary>
    [Serializable]
    public class CPChildMetaObjectList : CPMetaObjectList
    {
        private readonly CPMetaObject _Parent = null;

        public CPChildMetaObjectList(CPMetaObject parent)
        {
            _Parent = parent;
        }

        [XmlIgnore]
        public override CPMetaObject this[string childName]
        {
            get
            {
                CPMetaObject result = base[childName];
                if (result == null)
                    throw new CPInvalidChildException(
                       string.Format(Selmerel.Localization.Localizable.Messages.P0DoesNotHaveAChildNamedP1.Text, _Parent.Name,
                           childName));
                return result;
            }
        }
    }

    /// <summary>
    /// List of objects referenced by a container object, usually filled through AddReferenced with
    /// aliases.
    /// </summary>
    [Serializable]
    public class CPReferencedMetaObjectList : CPMetaObjectList
    {
        public CPMetaObject Container;

        public CPReferencedMetaObjectList(CPMetaObject container)
        {
            Container = container;
        }

        [XmlIgnore]
        public override CPMetaObject this[string name]
        {
            get
            {
                CPMetaObject referencedObject = base[name];
                if (referencedObject == null)
                    throw new CPInvalidReferencedException(Container.Name, name);
                return referencedObject;
            }
        }
    }
}
