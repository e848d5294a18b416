/*
 * Abstract collection of dynamic objects whose contents live in a CPChildObjectList rather than in
 * the CollectionBase store. Count, IndexOf and RemoveAt all go to that list, and enumeration goes
 * through a CPDynamicEnumerator over this collection. Subclasses supply GetAt to turn an index
 * into a CPDynamicObject.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using Selmerel.Core;

namespace Selmerel.Persistence
{
	// CPDynamicCollection class.
	[Serializable]
	public abstract class CPDynamicCollection : CollectionBase, IEnumerable
	{
		[NonSerialized]
		protected CPChildObjectList _BusinessObjects;

		public abstract CPDynamicObject GetAt(int index);


		public CPDynamicCollection(CPChildObjectList objects)
		{
			_BusinessObjects = objects;
		}

		public CPDynamicCollection(string objectName)
		{
			_BusinessObjects = new CPChildObjectList(objectName);
		}

		// Number of elements.
		public new int Count
		{
			get { return BusinessObjects.Count; }
		}

		[XmlIgnore]
		public CPMetaObject Meta
		{
			get { return _BusinessObjects.Meta; }
		}

		// Gets the businessObjects within the collection.
		[XmlIgnore]
		public CPChildObjectList BusinessObjects
		{
			get { return _BusinessObjects; }
		}

		public new IEnumerator GetEnumerator()
		{
			return new CPDynamicEnumerator(this);
		}

		public int IndexOf(CPDynamicObject obj)
		{
			// Searches for the wrapped business object, so obj must not be null.
			return this.BusinessObjects.IndexOf(obj.BusinessObject);
		}

		public new void RemoveAt(int index)
		{
			BusinessObjects.RemoveAt(index);
		}
	}
}
