using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Query
{
    /// <summary>
    /// A collection of filter elements, or columns to filter.
    /// </summary>
    [Serializable]
    public class FilterElementList : CollectionBase
    {
        /// <summary>
        /// Gets the filter element at the position specified by the index parameter.
        /// </summary>
        /// <param name="index">The index of the required object.</param>
        /// <returns>The object at the specified position.</returns>
        public FilterElement this[int index] => List[index] as FilterElement;

        /// <summary>
        /// Gets a <see cref="FilterElement"/> where <see cref="FilterElement.Caption"/> 
        /// equals the specified caption.
        /// </summary>
        /// <param name="caption">The caption to look for ordinally.</param>
        /// <returns>A <see cref="FilterElement"/> where <see cref="FilterElement.Caption"/> 
        /// equals the specified caption or null if not found.</returns>
        public FilterElement this[string caption]
        {
            get
            {
                // Caption match is ordinal and case-sensitive; with duplicate captions the first
                // element in list order wins, and null is returned when none match.
                return this.Cast<FilterElement>().FirstOrDefault((element) => element.Caption == caption);
            }
        }

        /// <summary>
        /// Adds a filter element to the collection.
        /// </summary>
        /// <param name="element">The obejct to add.</param>
        /// <returns>Zero for success.</returns>
        public int Add(FilterElement element)
        {
            return List.Add(element);
        }

        /// <summary>
        /// Returns the first element whose PathString equals the given path exactly, or null if
        /// none does.
        /// </summary>
        public FilterElement GetElementForPath(string path)
        {
            return this.Cast<FilterElement>().FirstOrDefault((element) => element.PathString == path);
        }

        /// <summary>
        /// Orders elements by AccessType only. List.Sort is not stable, so elements with equal
        /// AccessType may change their relative order.
        /// </summary>
        public void Sort()
        {
            var comparer = new FilterElementSorter();
            InnerList.Sort(comparer);
        }
    }

    public class FilterElementSorter : IComparer
    {
        #region IComparer Members

        /// <summary>
        /// Both arguments are cast directly, so anything that is not a FilterElement (including
        /// null) throws rather than sorting.
        /// </summary>
        public int Compare(object first, object second)
        {
           return ((FilterElement)first).AccessType.CompareTo(((FilterElement)second).AccessType);
        }

        #endregion
    }
}
