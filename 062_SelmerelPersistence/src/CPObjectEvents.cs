/*
 * Event argument types for element, child and object notifications. Each carries a public Cancel
 * field that handlers may set and that the CPDynamicObject notify methods read back after the
 * handlers run to decide whether to stop the operation.
 */
using System;

using Selmerel.Core;

namespace Selmerel.Persistence
{
	// Event arg parameters for Element delegate.
	[Serializable]
	public class ElementEventArgs : EventArgs
	{
		public ElementEventArgs(CPDynamicObject obj, int elementIndex, object val)
		{
			Instance = obj;
			ElementIndex = elementIndex;
			Value = val;
		}

		/// <summary>
		/// Value is left null with this overload.
		/// </summary>
		public ElementEventArgs(CPDynamicObject obj, int elementIndex)
		{
			Instance = obj;
			ElementIndex = elementIndex;
			Value = null;
		}

		public bool Cancel;
		public int ElementIndex;
		public CPDynamicObject Instance;
		public object Value;
	}

	// Event arg parameters for Child delegate.
	[Serializable]
	public class ChildEventArgs : EventArgs
	{
		/// <summary>
		/// Child is left null with this overload.
		/// </summary>
		public ChildEventArgs(CPDynamicCollection collection, int row)
		{
			Collection = collection;
			Row = row;
		}

		public ChildEventArgs(CPDynamicCollection collection, int row, CPDynamicObject child)
		{
			Collection = collection;
			Row = row;
			Child = child;
		}

		public bool Cancel;
		public CPDynamicObject Child;
		public CPDynamicCollection Collection;
		public int Row;
	}

	// Event arg parameters for Object delegate.
	public class ObjectEventArgs : EventArgs
	{
		public ObjectEventArgs(CPDynamicObject obj)
		{
			Object = obj;
		}

		public bool Cancel;
		public CPDynamicObject Object;
	}
}
