/*
 * ADO.NET command and parameter-collection bases for a read-only query connector. BaseCommand
 * rejects non-query execution, and ExecuteScalar runs the subclass's reader and returns the first
 * field of the first row. BaseParameterCollection stores parameters in a plain object list.
 * Position-based members work on any object, while the name-based members treat entries as
 * DbParameter.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Data.SqlTypes;

namespace Selmerel.Oql.Ado
{
    public abstract class BaseCommand : DbCommand
    {
        /// <summary>
        /// Cancel only sets this flag; a running query stops only if subclass code checks it.
        /// </summary>
        public bool IsCancelled { get; set; }
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }

        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }

        public override bool DesignTimeVisible
        {
            get => false;
            // The setter ignores assignments, so the command is never visible at design time.
            set { }
        }

        public override void Cancel() => IsCancelled = true;

        public override int ExecuteNonQuery()
         => throw CreateException(Localizable.Messages.ThisConnectorDoesNotSupportInsertUpdateAndDeleteStatements_YouCanOnlyRunSOQLQueries.Text);

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
            {
                // Returns null when there is no row or no field; the using block disposes the
                // reader either way.
                return reader.Read() && reader.FieldCount > 0 ? reader[0] : null;
            }
        }

        protected abstract DbException CreateException(string message, Exception inner = null);
    }

    public class BaseParameterCollection : DbParameterCollection
    {
        /// <summary>
        /// Entries are stored as plain objects, so Add accepts any value, but name lookups assume
        /// DbParameter.
        /// </summary>
        readonly List<object> _List = new List<object>();

        public override int Count => _List.Count;

        public override bool IsFixedSize => false;

        public override bool IsReadOnly => false;

        public override bool IsSynchronized => false;

        public override object SyncRoot => this;

        public override int Add(object value)
        {
            _List.Add(value);
            // Returns the new entry's zero-based index, e.g. 0 for the first parameter.
            return _List.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (var value in values)
            {
                Add(value);
            }
        }

        public override void Clear() => _List.Clear();

        public override bool Contains(string value) => IndexOf(value) >= 0;

        public override bool Contains(object value) => _List.Contains(value);

        /// <summary>
        /// The target array is cast to object[], so a more specifically typed array throws on the
        /// cast.
        /// </summary>
        public override void CopyTo(Array array, int index) => _List.CopyTo((object[])array, index);

        public override IEnumerator GetEnumerator() => _List.GetEnumerator();

        protected override DbParameter GetParameter(string parameterName)
        {
            // The foreach casts each entry to DbParameter, so any other kind of entry throws
            // InvalidCastException; a missing name returns null.
            foreach (DbParameter p in _List)
            {
                if (p.ParameterName == parameterName)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses "as", so an entry that is not a DbParameter comes back null.
        /// </summary>
        protected override DbParameter GetParameter(int index) => _List[index] as DbParameter;

        public override int IndexOf(string parameterName)
        {
            for (var i = 0; i < Count; i++)
            {
                // Names are compared with ordinal, case-sensitive equality and the first match
                // wins.
                if (this[i].ParameterName == parameterName)
                {
                    return i;
                }
            }
            return -1;
        }

        public override int IndexOf(object value) => _List.IndexOf(value);

        public override void Insert(int index, object value) => _List.Insert(index, value);

        public override void Remove(object value) => _List.Remove(value);

        /// <summary>
        /// Removes only the first match and does nothing when the name is absent.
        /// </summary>
        public override void RemoveAt(string parameterName)
        {
            for (var i = 0; i < Count; i++)
            {
                if (this[i].ParameterName == parameterName)
                {
                    _List.RemoveAt(i);
                    return;
                }
            }
        }

        public override void RemoveAt(int index) => _List.RemoveAt(index);

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // The name must already exist; otherwise IndexOf returns -1 and the list indexer
            // throws ArgumentOutOfRangeException.
            var idx = IndexOf(parameterName);
            _List[idx] = value;
        }

        protected override void SetParameter(int index, DbParameter value) => _List[index] = value;
    }
}
