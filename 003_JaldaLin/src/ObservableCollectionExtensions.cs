/*
 * Reorders an ObservableCollection in place by moving items one at a time, raising move
 * notifications instead of replacing the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JaldaLin
{
    public static class ObservableCollectionExtensions
    {
        public static void Sort<T>(this ObservableCollection<T> collection, Func<T, object> orderBy)
        {
            var sortableList = new List<T>(collection);
            sortableList = sortableList.OrderBy(orderBy).ToList();
            // Positions below i already hold sorted items. For example, [c,a,b] becomes [a,c,b]
            // and then [a,b,c].
            for (var i = 0; i < sortableList.Count; i++)
            {
                collection.Move(collection.IndexOf(sortableList[i]), i);
            }
        }
    }
}
