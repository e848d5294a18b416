using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Selmerel.DataContracts
{
    /// <summary>
    /// An ObservableCollection that can remove many items in one call.
    /// </summary>
    public class ExtendedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Removes the items in itemsToRemove.  Items can be removed in any order.
        /// </summary>
        /// <param name="itemsToRemove">An enumerable of items to remove.</param>
        public void RemoveRange(IEnumerable<T> itemsToRemove)
        {
            if (itemsToRemove == null)
            {
                throw new ArgumentNullException("itemsToRemove");
            }

            // ToList takes a snapshot first, so the source can be this collection itself without
            // changing while it is enumerated.
            foreach (T item in itemsToRemove.ToList())
            {
                RemoveItem(IndexOf(item));
            }

            // Each RemoveItem raises its own notification. This final Reset tells listeners to
            // reload the whole list.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
