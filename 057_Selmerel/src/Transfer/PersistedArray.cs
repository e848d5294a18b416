/*
 * A list-like collection whose items live in a PersistedDictionary keyed by insertion position, so
 * its contents can exceed memory. Add appends under the next integer key. Enumeration merges rows
 * already written to SQLite with items still in the dictionary's write buffer, walking keys in
 * order either forward or backward. Initialize must run first, because it creates the dictionary
 * and forwards that dictionary's unhandled errors.
 */
using Selmerel.Core;
using System;
using System.Collections;
using System.Collections.Generic;

using Selmerel.Database;

namespace Selmerel.Transfer
{
	/// This is similar to a List, but it functions as a sequential set, able to hold more data than will
	/// fit in memory at one time.
	public class PersistedArray<TValue> : ProcessorBase, IEnumerable<TValue>, ICollection<TValue>
	{
		readonly int CommitCount;
		PersistedDictionary<int, TValue> Dictionary;
		/// <summary>
		/// Rises on each Add and drops only on Clear, so the keys stay contiguous.
		/// </summary>
		int NextKey = 0;

		public PersistedArray(IFlowRuntimeContext context, int commitCount = 1000)
		{
			CommitCount = commitCount;
			Context = context;
		}

		public new bool IsFixedSize => false;
		public new object SyncRoot => this;
		public bool IsSynchronized => false;


		public new TValue this[int index]
		{
			get => Dictionary[index];
			set => Dictionary[index] = value;
		}

		/// <summary>
		/// Enumerates from the last item back to key 0.
		/// </summary>
		public new IEnumerable<TValue> Backwards => GetItems(0, -1, isReverse: true);

		public bool IsReadOnly => false;
		// Keys run from 0 to NextKey - 1, committed or still buffered, so NextKey is the item count.
		public int Count => NextKey;

		public new void Add(TValue value)
		{
			// Post-increment, so the first item gets key 0 and the second gets key 1.
			Dictionary.Add(NextKey++, value);
		}

		public new void Clear()
		{
			Dictionary.Clear();
			// Resetting the counter lets keys restart at 0 once the stored items are gone.
			NextKey = 0;
		}

		public bool Contains(TValue value)
		{
			throw new NotImplementedException();
		}

		public void CopyTo(TValue[] array, int arrayIndex)
		{
			throw new NotImplementedException();
		}

		public bool Remove(TValue item)
		{
			throw new NotImplementedException();
		}
		public IEnumerator<TValue> GetEnumerator()
		{
			var items = GetItems();
			foreach (var item in items)
			{
				yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// The dictionary is created here, not in the constructor. Add and the indexer fail until
		/// Initialize has run.
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();
			Dictionary = new PersistedDictionary<int, TValue>(false, CommitCount) { Context = Context };
			Dictionary.UnhandledException += Dictionary_UnhandledException;
			Dictionary.Initialize();
		}

		void Dictionary_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e);
		}

		private string BuildQuery(int startAt, int count, bool isReverse)
		{
			var query = new SqlQuery("Dictionary");
			query.Select.AddColumns("Key", "Value");
			// Example: startAt 2 and count 3 select keys 2, 3 and 4, in ascending order unless
			// isReverse is set.
			query.Where.AddBinaryExpression("Key", startAt, SqlBinaryOperatorType.GreaterThanEqual);
			query.Where.AddBinaryExpression("Key", startAt + count, SqlBinaryOperatorType.LessThan);
			query.OrderBy.AddColumn("Key", desc: isReverse);
			return Dictionary.Provider.CreateSqlCodeGenerator(query, Dictionary.SqliteDbInfo).GenerateSql();
		}


		IEnumerable<TValue> GetItems(int startAt = 0, int count = -1, bool isReverse = false)
		{
			// A negative count means every item from startAt to the end; for example, Count 10 and
			// startAt 4 give 6.
			if (count < 0)
				count = Count - startAt;
			var query = BuildQuery(startAt, count, isReverse);
			// Both sources are read: uncommitted items come from the buffer and committed ones
			// come from the query.
			var buffered = Dictionary.GetBufferedItems();
			var persisted = Dictionary.ReadPersistedItems(query);
			if (!isReverse)
				return GetFromStart();


			return GetFromEnd();

			IEnumerable<TValue> GetFromStart()
			{
				int current = startAt;
				int end = startAt + count;
				if (end > Count)
					throw new IndexOutOfRangeException();

				// Persisted rows arrive in key order, and any gap before a row's key is filled
				// from the buffer. Example: persisted keys 0, 1 and 4 with Count 6 yield 0 and 1
				// from rows, 2 and 3 from the buffer, 4 from a row, then 5 from the buffer.
				foreach (var item in persisted)
				{
					while (item.Key > current)
					{
						yield return buffered[current++];
					}
					yield return item.Value;
					current = item.Key + 1;
				}

				while (current < end)
				{
					yield return buffered[current++];
				};
			}

			IEnumerable<TValue> GetFromEnd()
			{
				// Starts from the last item whatever startAt is, and mirrors GetFromStart: gaps
				// above each descending persisted key are filled from the buffer.
				int backwardsCurrent = Count - 1;
				int end = 0;
				if (backwardsCurrent > Count)
					throw new IndexOutOfRangeException();

				foreach (var item in persisted)
				{
					while (item.Key < backwardsCurrent)
					{
						yield return buffered[backwardsCurrent--];
					}
					yield return item.Value;
					backwardsCurrent = item.Key - 1;
				}

				// Any remaining keys down to 0 all come from the buffer.
				while (backwardsCurrent >= end)
				{
					yield return buffered[backwardsCurrent--];
				};

			}
		}
		public new void CopyTo(Array array, int index)
		{
			throw new NotImplementedException();
		}
		public int IndexOf(TValue value)
		{
			throw new NotImplementedException();
		}
		public void Insert(int index, TValue value)
		{
			throw new NotImplementedException();
		}

		public new void RemoveAt(int index)
		{
			throw new NotImplementedException();
		}

	}
}
