using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace BigQuery.Ado.Net
{
    /// <summary>
    /// Backed by a plain list of object. Items are not type-checked, duplicates are allowed, and
    /// list order is the index order.
    /// </summary>
    public class BqParameterCollection : DbParameterCollection
    {
        private readonly List<object> _List = new List<object>();

        /// <summary>
        /// Gets a value indicating the number of parameters in the collection.
        /// </summary>
        public override int Count => _List.Count;

        /// <summary>
        /// Gets a value indicating whether the collection has a fixed size.
        /// </summary>
        public override bool IsFixedSize => false;

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        public override bool IsReadOnly => false;

        /// <summary>
        /// Gets a value indicating whether the collection is synchronized.
        /// </summary>
        public override bool IsSynchronized => false;

        /// <summary>
        /// Gets an object used to synchronize access to the collection.
        /// </summary>
        public override object SyncRoot => this;

        /// <summary>
        /// Adds the specified object to the collection.
        /// </summary>
        /// <param name="value">The object to add to the collection.</param>
        /// <returns>The index of the object.</returns>
        public override int Add(object value)
        {
            _List.Add(value);
            // Index of the item just appended. For example, the third Add on an empty collection
            // returns 2.
            return _List.Count - 1;
        }

        /// <summary>
        /// Adds an array of items with the specified values to the BqParameterCollection
        /// </summary>
        /// <param name="values">An array of values of type BqParameter to add to the collection.</param>
        public override void AddRange(Array values)
        {
            // Goes through Add one element at a time, so the array's order becomes the
            // collection's order.
            foreach (object parameter in values)
            {
                Add(parameter);
            }
        }

        /// <summary>
        /// Removes all BqParameter values from the BqParameterCollection
        /// </summary>
        public override void Clear()
        {
            _List.Clear();
        }

        /// <summary>
        /// Gets a value indicating whether a BqParameter with the specified value is in the BqParameterCollection.
        /// </summary>
        /// <param name="value">The value of type BqParameter to find in the BqParameterCollection.</param>
        /// <returns>true if the value is in the collection; otherwise false.</returns>
        public override bool Contains(object value)
        {
            // Matches the same object by equality, not by parameter name.
            return _List.Contains(value);
        }

        /// <summary>
        /// Gets a value that indicates whether a BqParameter with the specified parameter name exists in the collection.
        /// </summary>
        /// <param name="value">The name of the BqParameter object to find.</param>
        /// <returns>true if the collection contains the parameter; otherwise, false.</returns>
        public override bool Contains(string value)
        {
            return IndexOf(value) != -1;
        }

        /// <summary>
        /// Copies all the elements of the current collection to the specified collection starting at the specified destination index.
        /// </summary>
        /// <param name="array">The Array that is the destination of the values copied from BqParameterCollection.</param>
        /// <param name="index">The index in the collection to copy.</param>
        public override void CopyTo(Array array, int index)
        {
            // The target must be castable to object[]. A reference-type array such as
            // DbParameter[] passes through array covariance; a value-type array throws
            // InvalidCastException.
            _List.CopyTo((object[])array, index);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns> An enumerator that iterates through the collection.</returns>
        public override IEnumerator GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        /// <summary>
        /// Gets the location of the specified object in the collection.
        /// </summary>
        /// <param name="value">The object to locate.</param>
        /// <returns>The zero-based location of the BqParameter in the collection, or -1 if the item is not found</returns>
        public override int IndexOf(object value)
        {
            return _List.IndexOf(value);
        }

        /// <summary>
        /// Gets the location of a BqParameter in the collection with a specific parameter name.
        /// </summary>
        /// <param name="parameterName">The name of the BqParameter object to retrieve.</param>
        /// <returns>The index of a BqParameter in the collection with the specific parameter name, or -1 if is not found</returns>
        public override int IndexOf(string parameterName)
        {
            // Linear, case-sensitive match on ParameterName. When names repeat, the first match
            // wins; -1 means no match.
            for (int i = 0; i < Count; i++)
                if (this[i].ParameterName == parameterName)
                    return i;
            return -1;
        }

        /// <summary>
        /// Inserts the BqParameter object with a specific parameter name into the collection at a specific index.
        /// </summary>
        /// <param name="index">The index at which the object must be inserted .</param>
        /// <param name="value">The object to be inserted</param>
        public override void Insert(int index, object value)
        {
            // An index equal to Count appends. Anything larger throws ArgumentOutOfRangeException.
            _List.Insert(index, value);
        }

        /// <summary>
        /// Removes the specified BqParameter from the collection.
        /// </summary>
        /// <param name="value">The BqParameter object to remove. </param>
        public override void Remove(object value)
        {
            _List.Remove(value);
        }

        /// <summary>
        /// Removes the specified BqParameter from the collection.
        /// </summary>
        /// <param name="index">The index where the BqParameter object is located.</param>
        public override void RemoveAt(int index)
        {
            _List.RemoveAt(index);
        }

        /// <summary>
        /// Removes the specified BqParameter from the collection.
        /// </summary>
        /// <param name="parameterName">The name of the BqParameter to retrieve.</param>
        public override void RemoveAt(string parameterName)
        {
            // Removes only the first parameter with this name. An unknown name leaves the
            // collection unchanged.
            for (int i = 0; i < Count; i++)
                if (this[i].ParameterName == parameterName)
                {
                    _List.RemoveAt(i);
                    return;
                }
        }

        /// <summary>
        /// Returns the DbParameter object at the specified index in the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the parameter to retrieve.</param>
        /// <returns> The parameter located at the specified index within the collection.</returns>
        protected override DbParameter GetParameter(int index)
        {
            // Uses as, so an element that is not a DbParameter comes back as null instead of
            // throwing.
            return _List[index] as DbParameter;
        }

        /// <summary>
        /// Returns the DbParameter object with the specified name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter in the collection .</param>
        /// <returns> the DbParameter object with the specified name.</returns>
        protected override DbParameter GetParameter(string parameterName)
        {
            // The foreach casts every element it visits to DbParameter, so the list is expected to
            // hold only DbParameter items. Returns null when no name matches.
            foreach (DbParameter parameter in _List)
                if (parameter.ParameterName == parameterName)
                    return parameter;
            return null;
        }

        /// <summary>
        /// Sets the DbParameter object at the specified index to a new value.
        /// </summary>
        /// <param name="index">The index where value must be placed.</param>
        /// <param name="value">The new DbParameter value</param>
        protected override void SetParameter(int index, DbParameter value)
        {
            // Replaces in place. The index must lie in 0..Count-1.
            _List[index] = value;
        }

        /// <summary>
        /// Sets the DbParameter object with the specified name to a new value.
        /// </summary>
        /// <param name="parameterName">The name of the parameter in the collection.</param>
        /// <param name="value">The new DbParameter value.</param>
        protected override void SetParameter(string parameterName, DbParameter value)
        {
            // The name must already be present: an unknown name gives -1, and the list indexer
            // then throws ArgumentOutOfRangeException. Setting by name never adds a parameter.
            int index = IndexOf(parameterName);
            _List[index] = value;
        }
    }
}
