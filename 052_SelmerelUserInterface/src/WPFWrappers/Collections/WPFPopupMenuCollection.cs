/*
 * Keeps popup menus in a list with lookup by string Key: IndexOf scans from the start and returns
 * the first match or -1, and the string indexer and Contains build on it.
 */
using System;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.UserInterface.WPFWrappers.Collections
{
    /// <summary>
    /// WPFPopupMenuCollection
    /// </summary>
    public class WPFPopupMenuCollection : List<ISelmerelPopupMenu>,  ISelmerelPopupMenuCollection
    {
        /// <summary>
        /// ISelmerelPopupMenu
        /// </summary>
        public ISelmerelPopupMenu this[string key]
        {
            // A missing key gives index -1, so this getter throws instead of returning null.
            get { return this[IndexOf(key)]; }
        }

        /// <summary>
        /// bool contains
        /// </summary>
        /// <param name="key">string key</param>
        public bool Contains(string key)
        {
            return (IndexOf(key) >= 0);
        }

        /// <summary>
        /// Copy
        /// </summary>
        public void CopyTo(Array array, int arrayIndex)
        {
            // Reads from source index arrayIndex but writes from slot 0, so 3 items with
            // arrayIndex 1 copy items 1 and 2 into slots 0 and 1.
            for (int i = arrayIndex; i < Count; i++)
            {
                array.SetValue(this[i], i - arrayIndex);
            }
        }      

        /// <summary>
        /// IndexOf
        /// </summary>
        /// <param name="key">string key</param>
        public int IndexOf(string key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Key == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
