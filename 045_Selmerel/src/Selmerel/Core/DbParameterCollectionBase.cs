/*
 * Implements DbParameterCollection over an ArrayList and exposes virtual hooks that run after
 * additions, insertions, RemoveAt and replacements, so derived collections can react to changes.
 * Name-based members go through IndexOf(string), which scans the parameters in order and compares
 * ParameterName with case-sensitive ==.
 */
namespace Selmerel.Core
{
	using System.Collections;

	using System.Data.Common;

	/// <summary>
	/// Summary description for DbParameterCollectionBase.
	/// </summary>
	public abstract class DbParameterCollectionBase : DbParameterCollection
	{
		private readonly ArrayList Parameters = new();

		public override int Count => Parameters.Count;

		public override bool IsFixedSize => Parameters.IsFixedSize;

		public override bool IsReadOnly => Parameters.IsReadOnly;

		public override bool IsSynchronized => Parameters.IsSynchronized;

		public override object SyncRoot => Parameters.SyncRoot;

		public override int Add(object value)
		{
			Parameters.Add(value);
			// The hook receives the count after adding, so for the first parameter it gets 1 while
			// Add returns 0.
			OnAddCompleted(value, Parameters.Count);
			return Parameters.Count - 1;
		}

		protected virtual void OnAddCompleted(object value, int index) { }

		public override void AddRange(System.Array values)
		{
			foreach (object value in values)
			{
				// Going through Add fires OnAddCompleted once for each item.
				Add(value);
			}
		}

		public override void Clear()
		{
			// No hook runs on Clear, and Remove(object) also skips OnRemoveCompleted; only
			// RemoveAt reports removals.
			Parameters.Clear();
		}

		public override bool Contains(string value)
		{
			return (IndexOf(value) >= 0);
		}

		public override bool Contains(object value)
		{
			return (value is not null) && Parameters.Contains(value);
		}

		public override void CopyTo(System.Array array, int index)
		{
			if (array is null)
				throw new System.ArgumentNullException(nameof(array));

			Parameters.CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return Parameters.GetEnumerator();
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			int index = IndexOf(parameterName);

			if (index < 0)
			{
				// A missing name throws here, and in RemoveAt(string), instead of returning null.
				throw new System.IndexOutOfRangeException();
			}

			return this[index];
		}

		protected override DbParameter GetParameter(int index)
		{
			// The cast throws InvalidCastException if a non-DbParameter object was added through
			// Add(object).
			return (DbParameter)Parameters[index];
		}

		public override int IndexOf(string parameterName)
		{
			for (int i = 0; i < Count; i++)
			{
				// The first match wins, so with duplicate names only the earliest parameter is
				// found or replaced.
				if (this[i].ParameterName == parameterName)
				{
					return i;
				}
			}
			return -1;
		}

		public override int IndexOf(object value)
		{
			return Parameters.IndexOf(value);
		}

		public override void Insert(int index, object value)
		{
			Parameters.Insert(index, value);
			OnAddCompleted(value, index);
		}

		public override void Remove(object value)
		{
			Parameters.Remove(value);
		}

		public override void RemoveAt(string parameterName)
		{
			int index = IndexOf(parameterName);
			if (index < 0)
			{
				throw new System.IndexOutOfRangeException();
			}
			RemoveAt(index);
		}

		protected virtual void OnRemoveCompleted(object value, int index) { }

		public override void RemoveAt(int index)
		{
			object value = this[index];
			Parameters.RemoveAt(index);
			OnRemoveCompleted(value, index);
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			// A missing name gives index -1, which makes the ArrayList indexer throw
			// ArgumentOutOfRangeException before the hook runs.
			Parameters[IndexOf(parameterName)] = value;
			OnParameterSet(parameterName, value);
		}

		protected virtual void OnParameterSet(string parameterName, DbParameter value) { }
		protected virtual void OnParameterSet(int index, DbParameter value) { }

		protected override void SetParameter(int index, DbParameter value)
		{
			Parameters[index] = value;
			OnParameterSet(index, value);
		}
	}
}
