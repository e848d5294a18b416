/*
 * Keeps an in-memory set of persisted table rows keyed by Id, so a row can be looked up by key or
 * enumerated. Replace swaps in a whole new dictionary in one exchange. Synchronize edits the
 * current dictionary in place: it first drops rows whose Id is in the deleted list, then stores
 * each new or changed row. A row that appears in both lists therefore stays cached, because adds
 * run after removals.
 */
using System.Collections;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
	public class DbItems<T> : IEnumerable<T> where T : PersistableTableBase
	{
		private Dictionary<long, T> _CurrentItems = new Dictionary<long, T>();

		/// <summary>
		/// Throws KeyNotFoundException when no cached row has this Id.
		/// </summary>
		public T this[long key] => _CurrentItems[key];

		public IEnumerator<T> GetEnumerator()
		{
			return _CurrentItems.Select(i => i.Value).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Replace(IEnumerable<T> items)
		{
			var currentItems = items.Cast<PersistableBase>().ToDictionary(i => i.Id, i => i as T);
			Interlocked.Exchange(ref _CurrentItems, currentItems);
		}
		
		public void Synchronize(IEnumerable<T> newDbItems, IEnumerable<T> deletedDbItems)
		{
			// Snapshot the entries so rows can be removed from the dictionary while this loop
			// runs.
			var itemsToRemove = _CurrentItems.ToArray();
			var itemsToAdd = newDbItems.ToArray();

			itemsToRemove.ForEach(i => RemoveBasedOnEvaluation(i.Value));
			itemsToAdd.ForEach(AddBasedOnEvaluation);
			return;

			void RemoveBasedOnEvaluation(T item)
			{
				if (deletedDbItems.Any(i => i.Id == item.Id))
				{
					_CurrentItems.Remove(item.Id);
				}
			}

			void AddBasedOnEvaluation(T item)
			{
				// Assigning by Id replaces an already cached item with the same Id, so a changed row
				// replaces the cached copy.
				_CurrentItems[item.Id] = item;
			}
		}
	}
}
