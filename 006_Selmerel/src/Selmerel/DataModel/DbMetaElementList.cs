using System;
using System.Collections;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

#pragma warning disable 1591

namespace Selmerel.DataModel
{
	/// <summary>
	/// Represents a collection of <see cref="DbMetaElement"/>s.
	/// </summary>
    [Serializable]
    public class DbMetaElementList : CollectionBase, IDbMetaElementList, IMetaElementList
    {
        /// <summary>
        /// Maps each name to its position in List. Every add, remove and clear must keep it in
        /// step.
        /// </summary>
        readonly Hashtable _NameHash = new Hashtable();

        /// <inheritdoc cref="IDbMetaElementList"/>
        public DbMetaElement this[int index] => ((DbMetaElement) List[index]);
      

        /// <inheritdoc cref="IDbMetaElementList"/>
        public DbMetaElement this[string name]
        {
            get
            {
                int index = IndexOf(name);
                if (index < 0)
                {
                    throw new DbModelException(string.Format(Messages.ElementP0DoesNotExist.Text, name));

                }

                return this[index];
            }
        }

	    /// <summary>
	    /// Adds meta data to this collection.
	    /// </summary>
	    /// <param name="element">The element.</param>
	    public int Add(DbMetaElement element)
        {
            // Throws on a duplicate name instead of overwriting its index.
            CheckForDuplicate(element);
            int index = List.Add(element);
            _NameHash[element.Name] = index;
            return index;
        }

    	void CheckForDuplicate(DbMetaElement element)
    	{
    		if (Contains(element.Name))
    		{
    			throw new DbModelDuplicationObjectException(string.Format(Messages.AnotherElementWithNameP0AlreadyExists.Text, element.Name));
    		}
    	}

	    /// <summary>
	    /// Removes an element from this collection.
	    /// </summary>
	    /// <param name="name">The name.</param>
	    public void Remove(string name)
        {
            // The indexer throws if the name is missing, so nothing is removed in that case.
            var element = this[name]; // throws if it does not exist
            RemoveAt(IndexOf(name));
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            DbMetaElement element = (DbMetaElement) value;
            _NameHash.Remove(element.Name);
            // Removing an item shifts the ones after it, so every index is rewritten. For example,
            // removing B from [A,B,C] moves C from 2 to 1.
            ReassignHashIndexes();
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            _NameHash.Clear();
        }

        void ReassignHashIndexes()
        {
            for (int index = 0; index < Count; index++)
            {
                DbMetaElement element = this[index];
                _NameHash[element.Name] = index;
            }
        }

	    /// <summary>
	    /// Retrieves the index of an element in this collection.
	    /// </summary>
	    /// <param name="name">The name.</param>
	    public int IndexOf(string name)
        {
            // Returns -1 for null or empty, since the Hashtable indexer throws on a null key.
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

	    IDbMetaElement IDbMetaElementList.this[string name] => this[name];

		/// <summary>
		/// Gets a value indicating whether this instance contains the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>
		/// 	<c>true</c> if the specified name is contains; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(string name)
        {
            return (IndexOf(name) >= 0);
        }

        IMetaElement IMetaElementList.this[string name] => this[name];
    }
}
