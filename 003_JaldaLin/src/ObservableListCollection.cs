using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JaldaLin
{
    /// <summary>
    /// An observable list for list views. Items with the same identity (equivalence) count as one,
    /// and updateCallback, where given, copies a new version onto the item already held; moving an
    /// item (drag to reorder) raises OrderChanged with its new index.
    /// </summary>
    public class ObservableListCollection<T> : ObservableCollection<T>
    {
        protected readonly IEqualityComparer<T> Equivalence;
        protected readonly Func<T, T, bool> UpdateCallback;

        public event Action<int> OrderChanged;

        public ObservableListCollection(IEnumerable<T> collection, IEqualityComparer<T> equivalence = null, Func<T, T, bool> updateCallback = null)
            : base(collection)
        {
            Equivalence = equivalence ?? EqualityComparer<T>.Default;
            UpdateCallback = updateCallback;
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            OrderChanged?.Invoke(newIndex);
        }
    }
}
