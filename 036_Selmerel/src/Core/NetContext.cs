using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// Collection of context entries kept sorted by ObjectName, with at most one default after Add.
    /// </summary>
    [Serializable]
    public class NetContext : CollectionBase
    {
        #region INDEXERS

        /// <summary>
        /// Get a NetContextEntry by its index in the collection
        /// </summary>
        public NetContextEntry this[int index]
        {
            get
            {
                return (NetContextEntry)List[index];
            }
            set
            {
                // Setting by index bypasses Add, so ordering and the single-default rule are not
                // enforced.
                List[index] = value;
            }
        }

        /// <summary>
        /// Get a NetContextEntry by its ObjectName.
        /// Null if not found.
        /// </summary>
        public NetContextEntry this[string objectName]
        {
            get
            {
                // Linear search with exact, case-sensitive matching; the first match wins.
                return this.Cast<NetContextEntry>().FirstOrDefault(entry => entry.ObjectName == objectName);
            }
        }
        #endregion INDEXERS

        /// <summary>
        /// Cached default; cleared by Add and RemoveAt but not by the index setter, so it can
        /// outlive its entry.
        /// </summary>
        private NetContextEntry _Default;
        /// <summary>
        /// Get the default entry in the collection.
        /// Null if there isn't one.
        /// </summary>
        public NetContextEntry Default
        {
            get
            {
                if (_Default != null) return _Default;

                // Only a found entry is cached, so a null result is searched again on the next
                // read.
                return _Default = GetFirstEntryWhere(IsDefault);
            }
        }
        private IDataObject _Scope;
        /// <summary>
        /// Is given to the inheritor of this object - serves as a data source to the inheritor 
        /// that it chooses to talk to. If not explicitly set, it returns the default IDataObject
        /// within the collection - appropriate for when only one object is able to make use of this collection.
        /// </summary>
        public IDataObject Scope
        {
            // An explicitly set scope wins; otherwise the default entry's data object, or null.
            get { return _Scope ?? Default?.DataObject; }
            set { _Scope = value; }
        }

        /// <summary>
        /// Get a NetContextEntry by its index in the collection
        /// </summary>
        public NetContextEntry GetByIndex(int index)
        {
            return this[index];
        }

        /// <summary>
        /// Add a NetContextEntry to the collection. If it's the new default then all
        /// previous default entries are cleared.
        /// Collection is always sorted by the object name.
        /// </summary>
        public void Add(NetContextEntry entry)
        {
            // Cleared first so the cache is recomputed after defaults are changed below.
            _Default = null;

            // A new default clears the flag on all existing entries so only one stays default.
            if (entry.IsDefault)
            {
                foreach (var iter in this.Cast<NetContextEntry>().Where(iter => iter.IsDefault))
                    iter.IsDefault = false;
            }

            //Collection should be always sorted
            if (List.Count == 0)
            {
                List.Add(entry);
            }
            else
            {
                // Insertion sort step: replaces an entry of the same name, inserts before the
                // first larger name, or appends after the last.
                for (int i = 0; i < List.Count; i++)
                {
                    // Replacing keeps the list free of duplicate names, but the replaced entry's
                    // position is kept.
                    if (this[i].ObjectName == entry.ObjectName)
                    {
                        this[i] = entry;
                        break;
                    }

                    // The case-sensitive comparison gives the sort order, while name matching uses
                    // ==.
                    if (string.Compare(this[i].ObjectName, entry.ObjectName, JaldaLinContext.Comparers.CaseSensitiveStringComparison) > 0)
                    {
                        List.Insert(i, entry);
                        break;
                    }

                    if (i == List.Count - 1)
                    {
                        List.Add(entry);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Search for an entry with a specific object name.
        /// -1 if not found.
        /// </summary>
        public int IndexOf(string objectName)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (this[i].ObjectName == objectName) return i;
            }
            return -1;
        }

        /// <summary>
        /// Whether an entry with the specified object name is contained in this collection.
        /// </summary>
        public bool Contains(string objectName)
        {
            return IndexOf(objectName) >= 0;
        }

        /// <summary>
        /// Search for an entry with the same object name as the specified entry.
        /// -1 if not found.
        /// </summary>
        public int IndexOf(NetContextEntry entry)
        {
            return IndexOf(entry.ObjectName);
        }

        public int IndexOf(IMetaObject meta)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Compares by reference, so only the same meta instance matches.
                if (this[i].Meta == meta) return i;
            }
            return -1;
        }

        /// <summary>
        /// Remove the Entry at the specified index
        /// </summary>
        public void RemoveAt(int index)
        {
            _Default = null;
            List.RemoveAt(index);
        }        
    
        // static Find predicates
        private static bool IsDefault(NetContextEntry entry)
        {
            return entry.IsDefault;
        }

        private NetContextEntry GetFirstEntryWhere(Func<NetContextEntry, bool> predicate)
        {
            return this.OfType<NetContextEntry>().FirstOrDefault(predicate);
        }
    }

    /// <summary>
    /// An entry for NetContext.
    /// Every entry has an immutable ObjectName.
    /// An entry can be a Default only through the NetContext that contains it.
    /// (an entry may or may not have an IDataObject - it's up to what the inheritor
    ///  decides is acceptable.)
    /// </summary>
    /// 
    [Serializable]
    [DebuggerDisplay("{GetType().Name} {ObjectName}")]
    public class NetContextEntry
    {
        /// <summary>
        /// Meta also decides whether DataObject returns the value.
        /// </summary>
        public IMetaObject Meta;
        public bool IsDefault;
        public NetContextEntry(string objectName, IMetaObject meta, object val, bool isDefault)
        {
            ObjectName = objectName;
            Meta = meta;
            Value = val;
            IsDefault = isDefault;
        }
        public string ObjectName;
        /// <summary>
        /// Null when Meta is null; otherwise Value is cast, which throws if it is not an
        /// IDataObject.
        /// </summary>
        public IDataObject DataObject => Meta != null ? (IDataObject)Value : null;
        public object Value;
        public Type NetType;
    }
}
