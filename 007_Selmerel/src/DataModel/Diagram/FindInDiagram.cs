using System.Collections;
using System.Collections.Generic;
using Selmerel.WindowsControls;
using Northwoods.Go;

namespace Selmerel.DataModel.Diagram
{
	/// <summary>
	/// Implementation of the <see cref="FindInControl"/>
	/// </summary>
	public class FindInDiagram : FindInControl
	{
		private Hashtable _IndexKeeper;

		/// <summary>
		/// Initializes an instance of FindInDiagram
		/// </summary>
		/// <param name="view">The view on which the search is done</param>
		/// <param name="options">The settings to use while searching</param>
		public FindInDiagram(DiagramViewDataModel view, FindOptions options) : base(options)
		{
			View = view;
		}

		#region Implementation

		private DiagramViewDataModel View { get; }

		/// <summary>
		/// The map is built once per finder, on first use. It gives nodes positions 0 to N-1 in the
		/// order DataModelObjects enumerates them. Nodes added after that are not searched.
		/// </summary>
		private Hashtable IndexKeeper
		{
			get
			{
				if (_IndexKeeper == null)
				{
					// store the objects in the diagram as keys and their
					// position in the diagram as their values
					int Count = 0; // they wont be arranged by creation time, but
					// it doesnt matter
					_IndexKeeper = new Hashtable();
					foreach (DataModelObjectNode Node in View.DataModelDocument.DataModelObjects)
						_IndexKeeper.Add(Node, Count++);
				}
				return _IndexKeeper;
			}
		}

		/// <summary>
		/// Returns the string representation of the node
		/// </summary>
		/// <param name="childObject">The object to get the value of</param>
		/// <returns>The string representation</returns>
		protected override string GetObjectValue(object childObject)
		{
			EntityNodeShape Node = childObject as EntityNodeShape;

			// Objects that are not EntityNodeShape match as an empty string.
			return Node == null ? string.Empty : Node.Text;
		}

		/// <summary>
		/// Gets the position of the selected node in the document
		/// </summary>
		/// <returns>The position of the selected node or 0 (the last one searching up) if no
		/// node is seleted</returns>
		protected override SearchPosition GetSearchPosition()
		{
			// Only top-level selected objects in the map count, and the first one found wins. With
			// none selected, the search starts at position 0, or at the last position searching up.
			foreach (GoObject Object in View.Selection)
				if (Object.IsTopLevel && IndexKeeper.ContainsKey(Object))
					return new SearchPosition((int) IndexKeeper[Object]);

			return new SearchPosition(Options.SearchUp ? IndexKeeper.Count - 1 : 0);
		}

		/// <summary>
		/// Gets an enumeration of objects down from current position in the doc
		/// </summary>
		/// <param name="position">Current position in the doc</param>
		/// <returns>Enumeration of the objects below the given position</returns>
		protected override IEnumerable<object> GetObjectsDown(SearchPosition position)
		{
			int StartObject = position.Index;

			// Yields nodes in position order, starting with the node at the given position itself.
			// Each step scans every key, so the cost grows with the square of the node count.
			while (StartObject < IndexKeeper.Count)
			{
				foreach (GoObject Node in IndexKeeper.Keys)
					if ((int) IndexKeeper[Node] == StartObject)
						yield return Node;

				StartObject++;
			}
		}

		/// <summary>
		/// Gets an enumeration of objects up from current position in the doc
		/// </summary>
		/// <param name="position">Current position in the doc</param>
		/// <returns>Enumeration of the objects above the given position</returns>
		protected override IEnumerable<object> GetObjectsUp(SearchPosition position)
		{
			// Starts at the given position and walks down to 0, yielding the node at that
			// position first and then the nodes above it.
			int StartObject = position.Index;

			while (StartObject >= 0)
			{
				foreach (GoObject Node in IndexKeeper.Keys)
					if ((int) IndexKeeper[Node] == StartObject)
						yield return Node;

				StartObject--;
			}
		}

		#endregion
	}
}
