/*
 * Stores command parameters in a plain List<object> and implements DbParameterCollection on top of
 * it, with no fixed size, no read-only mode and no locking. Positional members go straight to the
 * list. Name-based members scan it in order, comparing ParameterName with ordinal string equality,
 * so when names are duplicated the first match wins. Added values are not type-checked, but the
 * name lookups read them as DbParameter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Salesforce.Ado.Net
{
    public class SfParameterCollection : DbParameterCollection
    {
        private readonly List<object> _List = new List<object>();

        public override int Count
        {
            get { return _List.Count; }
        }

        public override bool IsFixedSize
        {
            get { return false; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override bool IsSynchronized
        {
            get { return false; }
        }

        public override object SyncRoot
        {
            // Returns the collection itself as the lock object; no member takes that lock, so
            // callers must lock on it themselves.
            get { return this; }
        }

        public override int Add(object value)
        {
            _List.Add(value);

            // Returns the new item's position, for example 0 for the first parameter added.
            return _List.Count - 1;
        }

        public override void AddRange(System.Array values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public override void Clear()
        {
            _List.Clear();
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) != -1;
        }

        public override bool Contains(object value)
        {
            return _List.Contains(value);
        }

        public override void CopyTo(System.Array array, int index)
        {
            // The target must be castable to object[], for example a DbParameter[] through array
            // covariance.
            _List.CopyTo((object[]) array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            foreach (DbParameter p in _List)
            {
                if (p.ParameterName == parameterName)
                {
                    return p;
                }
            }
            return null;
        }

        protected override DbParameter GetParameter(int index)
        {
            // An entry that is not a DbParameter comes back as null instead of throwing.
            return _List[index] as DbParameter;
        }

        public override int IndexOf(string parameterName)
        {
            for (var i = 0; i < Count; i++)
            {
                // this[i] goes through the base indexer to GetParameter(int).
                if (this[i].ParameterName == parameterName)
                {
                    return i;
                }
            }
            return -1;
        }

        public override int IndexOf(object value)
        {
            return _List.IndexOf(value);
        }

        public override void Insert(int index, object value)
        {
            _List.Insert(index, value);
        }

        public override void Remove(object value)
        {
            _List.Remove(value);
        }

        public override void RemoveAt(string parameterName)
        {
            // Removes only the first parameter with this name; an unknown name leaves the list
            // unchanged.
            for (var i = 0; i < Count; i++)
            {
                if (this[i].ParameterName == parameterName)
                {
                    _List.RemoveAt(i);
                    return;
                }
            }
        }

        public override void RemoveAt(int index)
        {
            _List.RemoveAt(index);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // An unknown name gives index -1, so the list indexer below throws
            // ArgumentOutOfRangeException.
            var index = IndexOf(parameterName);

            _List[index] = value;
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _List[index] = value;
        }
    }
}
