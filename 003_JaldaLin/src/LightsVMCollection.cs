/*
 * Adds bulk operations to an ObservableListCollection of LightVM that change the underlying Items
 * list directly and then raise batched notifications instead of one per item. Each public method
 * checks reentrancy before it changes anything. All notifications go through
 * RaiseChangeNotificationEvents, which also raises Count and Item[] property changes.
 * UpdateCollection matches view models to a new sequence of ILight by Uuid: it inserts new view
 * models, moves and refreshes existing ones, and removes those whose Uuid no longer appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;

namespace JaldaLin
{
	public class LightsVMCollection : ObservableListCollection<LightVM>
	{
		public LightsVMCollection(IEnumerable<LightVM> collection, IEqualityComparer<LightVM> equivalence = null, Func<LightVM, LightVM, bool> updateCallback = null)
			: base(collection, equivalence, updateCallback)
		{
		}

		/// <summary>
		/// Clears and refills, then raises one Reset, unless the list was empty both before and
		/// after.
		/// </summary>
		public void ReplaceRange(IEnumerable<LightVM> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			CheckReentrancy();

			var count = Items.Count;

			Items.Clear();
			AddArrangeCore(collection);

			var lastCount = Items.Count;

			if (count == 0 && lastCount == 0)
			{
				return;
			}

			RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Reset);
		}

		public void AddRange(IEnumerable<LightVM> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
		{
			if (notificationMode != NotifyCollectionChangedAction.Add && notificationMode != NotifyCollectionChangedAction.Reset)
				throw new ArgumentException("Mode must be either Add or Reset for AddRange.", "notificationMode");

			if (collection == null)
				throw new ArgumentNullException("collection");

			CheckReentrancy();

			var startCount = Count;
			var itemsAdded = AddArrangeCore(collection);

			if (!itemsAdded)
				return;

			if (notificationMode == NotifyCollectionChangedAction.Reset)
			{
				RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Reset);
				return;
			}

			// The event args need a List; a List argument is passed as is, while any other
			// sequence is enumerated again into a new list.
			var changedItems = collection is List<LightVM> ? (List<LightVM>)collection : new List<LightVM>(collection);
			// New items were appended, so they start at the old count, e.g. 3 existing plus 2
			// added gives starting index 3.
			RaiseChangeNotificationEvents(
				action: NotifyCollectionChangedAction.Add,
				changedItems: changedItems,
				startingIndex: startCount);
		}

		public void RemoveRange(IEnumerable<LightVM> collection, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Reset)
		{
			if (notificationMode != NotifyCollectionChangedAction.Remove && notificationMode != NotifyCollectionChangedAction.Reset)
				throw new ArgumentException("Mode must be either Remove or Reset for RemoveRange.", "notificationMode");

			if (collection == null)
				throw new ArgumentNullException("collection");

			CheckReentrancy();

			// raiseEvents is set for each enumerated item, even one that wasn't in the list, so
			// any non-empty argument raises a Reset.
			if (notificationMode == NotifyCollectionChangedAction.Reset)
			{
				var raiseEvents = false;
				foreach (var item in collection)
				{
					Items.Remove(item);
					raiseEvents = true;
				}

				if (raiseEvents)
					RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Reset);

				return;
			}

			var changedItems = new List<LightVM>(collection);
			// Drops the items that weren't found, so the Remove event lists only items that were
			// actually removed; no index is passed.
			for (var i = 0; i < changedItems.Count; i++)
			{
				if (!Items.Remove(changedItems[i]))
				{
					changedItems.RemoveAt(i); //Can't use a foreach because changedItems is intended to be (carefully) modified
					i--;
				}
			}

			if (changedItems.Count == 0)
				return;

			RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Remove, changedItems: changedItems);
		}

		public void UpdateCollection(IEnumerable<ILight> updateTo, NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Reset)
		{
			if (notificationMode != NotifyCollectionChangedAction.Reset)
				throw new ArgumentException("Mode must be Reset for UpdateCollection.", "notificationMode");

			CheckReentrancy();

			//It's easier to do a Reset all at once, rather than look for each individual change / Derived from Reset above

			var raiseEvents = !Items.Any(); //Or it's the first iteration
			var changedItems = new List<LightVM>();
			// Start index of the current run of consecutive new items; -1 means no run is pending.
			var insertIndex = -1;

			foreach (var light in updateTo)
			{
				var item = Items.FirstOrDefault(vm => vm.Light.Uuid == light.Uuid);

				var isNew = item == null;
				if (isNew)
				{
					var itemVm = new LightVM(light);
					// Inserts at the light's position in updateTo. E.g. with updateTo [A,B,C] and
					// Items [A,C], B is inserted at 1 and opens a run at 1. C then flushes an Add
					// of [B] at 1 and, sitting at index 2 in both, is not moved.
					var newIndex = updateTo.ToList().IndexOf(light);
					if (insertIndex < 0)
					{
						insertIndex = newIndex;
					}
					Items.Insert(newIndex, itemVm);
					changedItems.Add(itemVm);
				}
				else
				{
					// An existing item ends the run of new items, so the run is raised as one Add
					// event and then reset.
					if (insertIndex > -1)
					{
						RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Add, changedItems: changedItems, startingIndex: insertIndex);
						insertIndex = -1;
						changedItems = new List<LightVM>();
					}
					// Check for moves
					var currentIndex = Items.IndexOf(item);
					var newIndex = updateTo.ToList().IndexOf(light);
					// A move isn't reported as its own event; setting raiseEvents makes the final
					// Reset cover it.
					if (currentIndex >= 0 && newIndex >= 0 && currentIndex != newIndex)
					{
						// Move item to correct place in list
						var itemToMove = Items.ElementAt(currentIndex);
						Items.Remove(itemToMove);
						Items.Insert(newIndex, itemToMove);
						// Because the item was moved, there is no reason to remove it later
						raiseEvents = true;
					}

					item.FromLight(light);
				}
			}

			if (insertIndex != -1)
			{
				RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Add, changedItems: changedItems, startingIndex: insertIndex);
			}

			// Items whose Uuid appears nowhere in updateTo are removed without per-item events.
			var itemsToDelete = Items.Where(item => !updateTo.Any(light => light.Uuid == item.Light.Uuid)).ToList();

			if (!raiseEvents)
				raiseEvents = itemsToDelete.Any();

			foreach (var item in itemsToDelete)
			{
				Items.Remove(item);
			}

			// One Reset covers moves, deletions and a first fill, coming after any Add events
			// already raised.
			if (raiseEvents)
				RaiseChangeNotificationEvents(action: NotifyCollectionChangedAction.Reset);
		}

		/// <summary>
		/// Appends without raising notifications and reports whether anything was added.
		/// </summary>
		private bool AddArrangeCore(IEnumerable<LightVM> collection)
		{
			var itemAdded = false;
			foreach (var item in collection)
			{
				Items.Add(item);
				itemAdded = true;
			}
			return itemAdded;
		}

		private void RaiseChangeNotificationEvents(NotifyCollectionChangedAction action, List<LightVM> changedItems = null, int startingIndex = -1)
		{
			OnPropertyChanged(new PropertyChangedEventArgs("Count"));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
			if (changedItems == null)
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(action));
			else
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, changedItems, startingIndex));
		}
	}
}
