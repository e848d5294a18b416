using System;
using System.Collections;

namespace Selmerel.Query
{
	/// <summary>
	/// Summary description for CPOrderByList.
	/// </summary>
	[Serializable]
	public class CPOrderByList : CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Read-only; an index outside the list throws ArgumentOutOfRangeException.
		/// </summary>
		public CPOrderBy this[int index] {
			get {return (CPOrderBy) List[index];}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Entries keep the order they were added in, and CollectionBase rejects null.
		/// </summary>
		public void Add (CPOrderBy orderBy) {
			List.Add (orderBy);
		}

		#endregion
	}
}
