/*
 * Event arguments carrying one named item together with an integer index.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class NamedObjectListEventArgs<T> : EventArgs where T:INamed
	{
		public int Index;
		public T Item;

		public NamedObjectListEventArgs(int index, T item)
		{
			Index = index;
			Item = item;
		}
	}
}
