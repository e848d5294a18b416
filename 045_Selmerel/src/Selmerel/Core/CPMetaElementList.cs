using System;
using System.Collections;
using System.Collections.Generic;

namespace Selmerel.Core
{
	/// <summary>
	/// Contains meta data for all meta elements in a meta object
	/// </summary>
	[Serializable]
	public class CPMetaElementList : CollectionBase, IMetaElementList, IDbMetaElementList
	{
        private readonly CPMetaObject _Meta;

        private readonly Hashtable _NameIndexHash = new Hashtable();

		/// <summary>
		/// Constructor
		/// </summary>
		public CPMetaElementList()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="meta">Meta object containing this meta element list</param>
		public CPMetaElementList(CPMetaObject meta)
		{
			_Meta = meta;
		}
		#region ICollection<IMetaElement> Members

		/// <summary>
		/// Gets the meta element at a particular index in the collection
		/// </summary>
		public CPMetaElement this[int index]
		{
			// Throws for an index out of range, unlike the name lookup, which throws
			// CPInvalidElementException.
			get => (CPMetaElement)List[index];
            set
            {
                var old = (CPMetaElement)List[index];
                List[index] = value;
                _NameIndexHash.Remove(old.Name);
                _NameIndexHash[value.Name] = index;
                value.Index = index;
            }
        }

		/// <summary>
		/// Gets the meta element by the element name
		/// </summary>
		public CPMetaElement this[string elementName]
		{
			get
			{
				var i = IndexOf(elementName);

				if (i >= 0)
					return this[i];

				// Lists made with the parameterless constructor have no meta object, so the
				// message leaves out the object name.
				if (_Meta is null)
					throw new CPInvalidElementException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0NotFound.Text, elementName));

				throw new CPInvalidElementException(string.Format(Selmerel.Localization.Localizable.Messages.ElementP0NotFoundInObjectP1.Text, elementName, _Meta.Name));
			}
		}
		IDbMetaElement IDbMetaElementList.this[string name] => this[name];

		/// <summary>
		/// Adds a meta element to this collection
		/// </summary>
		/// <param name="element">The meta element to add</param>
		public void Add(CPMetaElement element)
		{
			// Names must be unique; a duplicate name throws from the hash after it was already
			// added to the list, leaving the two out of step.
			List.Add(element);
			_NameIndexHash.Add(element.Name, List.Count - 1);
			// Index is always the element's list position, kept in step by AdjustIndexes after
			// removal.
			element.Index = List.Count - 1;
		}

		/// <summary>
		/// Adjust indexes
		/// </summary>
		private void AdjustIndexes()
		{
			foreach (CPMetaElement e in List)
			{
				// IndexOf is a linear search, so this loop grows with the square of the count.
				var i = List.IndexOf(e);
				e.Index = i;
				_NameIndexHash[e.Name] = i;
			}
		}

		/// <summary>
		/// Gets the index of the meta element with the given element name, if any
		/// </summary>
		/// <param name="name">The name of the meta element to get the index for</param>
		public int IndexOf(string name)
		{
			// An unknown name gives -1 rather than throwing.
			var result = _NameIndexHash[name];

			if (result is not null)
				return (int)result;

			return -1;
		}

		/// <summary>
		/// Returns true if the meta element with the given name exists in the 
		/// collection
		/// </summary>
		/// <param name="name">The name of the meta element to check for</param>
		/// <returns>true if the meta element exists, false otherwise</returns>
		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}

		/// <summary>
		/// Removes a <see cref="CPMetaElement">meta element</see> from the meta element collection at a specific index.
		/// </summary>
		/// <param name="index">Index of the meta element to remove</param>
		public void RemoveAt(int index)
		{
			var el = (CPMetaElement)List[index];
			List.RemoveAt(index);

			if (_NameIndexHash.ContainsKey(el.Name))
				_NameIndexHash.Remove(el.Name);

			AdjustIndexes();
		}

		/// <summary>
		/// Clears/empties all the contents in this collection
		/// </summary>
		public void Clear()
		{
			// Clears through base, so the list and the name hash are emptied together.
			base.Clear();
			_NameIndexHash.Clear();
		}

		#endregion ICollection<IMetaElement> Members
		#region IMetaElementList Members

		/// <summary>
		/// Gets the meta element by the element name
		/// </summary>
		/// <param name="name">The name of the meta element</param>
		/// <returns>The meta element with the given name</returns>
		IMetaElement IMetaElementList.this[string name] => this[name];
		#endregion IMetaElementList Members
	}
}
