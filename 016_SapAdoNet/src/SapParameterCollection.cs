/*
 * Keeps command parameters in a plain list in insertion order, so positions equal list indexes.
 * Name-based operations scan the list from the start and act on the first parameter whose name
 * matches exactly, case included. The list accepts any object, but the name-based and typed
 * lookups expect DbParameter entries.
 */
using Selmerel.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Sap.Ado.Net
{
    public class SapParameterCollection : DbParameterCollection
    {
        private readonly List<Object> list = new List<Object>();

        #region DbParameterCollection implementation

        public override int Count => list.Count;
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;
        public override object SyncRoot => this;

        /// <summary>
        /// Returns the new item's index; for example, 2 when two items were already present.
        /// </summary>
        public override int Add(object value)
        {
            list.Add(value);
            return list.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object v in values)
            {
                Add(v);
            }
        }

        public override void Clear()
        {
            list.Clear();
        }

        public override bool Contains(string value)
        {
            return IndexOf(value) != -1;
        }

        public override bool Contains(object value)
        {
            return list.Contains(value);
        }

        /// <summary>
        /// The target must be an object[]; an array of any other element type fails the cast with
        /// InvalidCastException.
        /// </summary>
        public override void CopyTo(Array array, int index)
        {
            list.CopyTo((object[])array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            // The foreach casts each entry to DbParameter, so an entry of another type throws;
            // when no name matches, the method returns null.
            foreach (DbParameter p in this.list)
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
            return list[index] as DbParameter;
        }

        public override int IndexOf(string parameterName)
        {
            int pos;

            for (pos = 0; pos < Count; pos++)
            {
                // this[pos] goes through GetParameter(int), which gives null for any entry that is
                // not a DbParameter.
                if (this[pos].ParameterName == parameterName)
                {
                    return pos;
                }
            }

            return -1;
        }

        public override int IndexOf(object value)
        {
            return list.IndexOf(value);
        }

        public override void Insert(int index, object value)
        {
            list.Insert(index, value);
        }

        public override void Remove(object value)
        {
            list.Remove(value);
        }

        public override void RemoveAt(string parameterName)
        {
            int pos;

            // Removes only the first parameter with that name, and does nothing when none matches.
            for (pos = 0; pos < Count; pos++)
            {
                if (this[pos].ParameterName == parameterName)
                {
                    list.RemoveAt(pos);
                    break;
                }
            }
        }

        public override void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // When the name is absent, IndexOf returns -1 and the list indexer throws
            // ArgumentOutOfRangeException, so this method replaces a parameter but never adds one.
            int index = IndexOf(parameterName);
            list[index] = value;
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            list[index] = value;
        }
        #endregion DbParameterCollection implementation
    }
}
