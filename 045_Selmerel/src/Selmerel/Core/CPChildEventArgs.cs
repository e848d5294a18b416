using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Event argument passed to <see cref="CPObject.OnChildAccessing" />,
	/// <see cref="CPObject.OnChildSetting" />, and <see cref="CPObject.OnChildSet" />
	/// </summary>
	public class CPChildEventArgs : System.EventArgs
	{
		/// <summary>
		/// Set to true to cancel the event
		/// </summary>
		public bool Cancel;

		/// <summary>
		/// Child object being deleted, or deleted
		/// </summary>
		public CPObject Child;

		/// <summary>
		/// Child collection involved in the event
		/// </summary>
		public CPChildObjectList Collection;

		/// <summary>
		/// The index in the collection of the <see cref="Child" />
		/// </summary>
		public int Row;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="collection">Collection being set</param>
		/// <param name="row">The index of the <see cref="Child" /> being inserted in the collection</param>
		public CPChildEventArgs(CPChildObjectList collection, int row)
		{
			// Child stays null with this overload; the top object uses it with row -1 for
			// whole-collection events such as accessing and setting.
			Collection = collection;
			Row = row;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="collection">Collection being changed</param>
		/// <param name="row">The index of the <see cref="Child" /> being inserted in the collection</param>
		/// <param name="child">The actual object being inserted</param>
		public CPChildEventArgs(CPChildObjectList collection, int row, CPObject child)
		{
			// The top object passes collection[row] here for inserted and deleting events, so the
			// row must already be valid in the collection.
			Collection = collection;
			Row = row;
			Child = child;
		}
	}
}
