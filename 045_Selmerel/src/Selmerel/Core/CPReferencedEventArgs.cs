using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Event arguments passed in to all the <see cref="CPObject" /> referenced
	/// related events
	/// </summary>
	[Serializable]
	public class CPReferencedEventArgs : EventArgs
	{
		/// <summary>
		///  Set to true to cancel an event
		/// </summary>
		public bool Cancel;

		/// <summary>
		///  Reference to the referenced collection that is invovled in the event
		/// </summary>
		public CPReferencedObjectList Referenced;

		/// <summary>
		/// The index of the object in the referenced collection that is invovled in the event
		/// </summary>
		public int ReferencedIndex;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="referenced">
		/// The <see cref="CPReferencedObjectList" /> that is being accessed
		/// </param>
		/// <param name="referencedIndex">
		/// The index of the particular referenced object in the referenced list
		/// </param>
		public CPReferencedEventArgs(CPReferencedObjectList referenced, int referencedIndex)
		{
			Referenced = referenced;
			ReferencedIndex = referencedIndex;
		}
	}
}
