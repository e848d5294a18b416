using System;
using System.Collections;
using System.Linq;

namespace Selmerel.Core
{
	/// <summary>
	/// Contains referenced objects for an instance of a top-level meta object
	/// </summary>
	[Serializable]
	public class CPReferencedObjectList : CollectionBase
	{
		private CPObject _Container;

		private BitArray _NeedsLoading;

		private readonly Hashtable _IndexHash = new Hashtable();

		public CPReferencedObjectList(CPObject container)
		{
			// The container must be set before NeedsLoading is read, because its size comes from
			// the container's referenced count.
			_Container = container;

			// Every referenced slot starts as needing a load.
			NeedsLoading.SetAll(value: true);
		}

		public CPObject Container
		{
			get => _Container; set => _Container = value;
		}

		public BitArray NeedsLoading
		{
			get
			{
				if (_NeedsLoading is null)
					_NeedsLoading = new BitArray(Container.Meta.Referenced.Count);

				return _NeedsLoading;
			}
		}

		public CPObject this[int index]
		{
			get
			{
				// Range comes from the meta referenced list, not from this collection's count.
				if (index < 0 || index >= Container.Meta.Referenced.Count)
					throw new ArgumentOutOfRangeException();

				// A handler that cancels makes the getter return null instead of the stored
				// object.
				if (Container != null && Container.TopObject != null && Container.TopObject.NotifyReferencedAccessing(this, index))
					return null;

				// A stored object that is not a CPTopObject makes this cast throw.
				return (CPTopObject)_IndexHash[index];
			}
			set
			{
				if (index < 0 || index >= Container.Meta.Referenced.Count)
					throw new ArgumentOutOfRangeException();

				_IndexHash[index] = value;
			}
		}

		public CPObject this[string referencedAlias]
		{
			get
			{
				var i = Container.Meta.Referenced.IndexOf(referencedAlias);

				if (i < 0)
					throw new CPInvalidReferencedException(Container.Meta.Name, referencedAlias);

				return this[i];
			}
			set
			{
				var i = Container.Meta.Referenced.IndexOf(referencedAlias);

				if (i < 0)
					throw new CPInvalidReferencedException(Container.Meta.Name, referencedAlias);

				this[i] = value;
			}
		}

		/// <summary>
		/// Assigns a <see cref="CPObject">child object</see> to this <see cref="CPReferencedObjectList">referenced object list</see>
		/// </summary>
		/// <param name="obj">Object to assign as a referenced object</param>
		/// <param name="referencedName">Name of the referenced relationship</param>
		public void Add(CPObject obj, string referencedName)
		{
			// Resolves the name through the container's meta; Hashtable.Add throws if that slot is
			// already filled.
			var i = Container.Meta.Referenced.IndexOf(referencedName);

			if (i < 0)
				throw new CPInvalidReferencedException(Container.Meta.Name, referencedName);

			_IndexHash.Add(i, obj);
		}
	}
}
