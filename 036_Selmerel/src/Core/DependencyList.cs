/*
 * Serializable list of ObjectPath values; the second constructor appends every path from the given
 * sequence, in order.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
	[Serializable]
	public class DependencyList : List<ObjectPath>
	{
		#region CONSTRUCTORS

		public DependencyList() { }

		public DependencyList(IEnumerable<ObjectPath> paths)
		{
			this.AddRange(paths);
		}
		#endregion CONSTRUCTORS
	}
}
