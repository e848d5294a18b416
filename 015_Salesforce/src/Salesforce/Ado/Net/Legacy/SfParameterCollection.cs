/*
 * List-backed parameter collection that keeps insertion order and accepts any object on Add
 * without type checks. Lookups by name scan the list linearly, compare names exactly, and treat
 * each item as a DbParameter. Index-based members pass straight through to the underlying list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfParameterCollection : DbParameterCollection
    {
        /// <summary>
        /// Positions in this list are the indexes that every overload uses.
        /// </summary>
        private readonly List<object> _List = new List<object>();

        #region "Properties"
        public override int Count { get { return _List.Count; } }

        public override bool IsFixedSize { get { return false; } }

        public override bool IsReadOnly { get { return false; } }

        public override bool IsSynchronized { get { return false; } }

        public override object SyncRoot { get { return this; } }
        #endregion

        #region "Methods"

        public override int Add(object value)
        {
            _List.Add(value);
            // Returns the new item's position; duplicate items and names are allowed.
            return (_List.Count - 1);
        }

        public override void AddRange(Array values)
        {
            foreach (var o in values)
            {
                this.Add(o);
            }
        }

        public override void Clear()
        {
            _List.Clear();
        }

        /// <summary>
        /// Matches by parameter name, not by object.
        /// </summary>
        public override bool Contains(string value)
        {
            return this.IndexOf(value) != -1;
        }

        public override bool Contains(object value)
        {
            return _List.Contains(value);
        }

        public override void CopyTo(Array array, int index)
        {
            // The array must be castable to object[]; an array of a value type, such as int[],
            // throws InvalidCastException.
            _List.CopyTo((object[])array, index);
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        /// <summary>
        /// Returns the first parameter whose name matches exactly, case included, or null if none
        /// matches.
        /// </summary>
        protected override DbParameter GetParameter(string parameterName)
        {
            foreach (DbParameter parameter in _List)
            {
                if (parameter.ParameterName == parameterName)
                {
                    return parameter;
                }
            }

            return null;
        }

        protected override DbParameter GetParameter(int index)
        {
            return _List[index] as DbParameter;
        }

        public override int IndexOf(string parameterName)
        {
            // Scans through the indexer, which reads each item through GetParameter(int).
            for (var i = 0; i < this.Count; i++)
            {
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

        /// <summary>
        /// Removes only the first match; if no parameter has the name, nothing happens.
        /// </summary>
        public override void RemoveAt(string parameterName)
        {
            for (var i = 0; i < this.Count; i++)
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

        /// <summary>
        /// Replaces the item at the position of the first parameter with that name.
        /// </summary>
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            var i = this.IndexOf(parameterName);
            _List[i] = value;
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            _List[index] = value;
        }
        #endregion
    }
}
