/*
 * Keeps dockable toolbars in a list and adds lookup by their string Key. IndexOf finds a key by a
 * linear scan from the start, and the string indexer and Contains both rely on it. CopyTo and the
 * explicit ToArray serve the collection interface.
 */
using System;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.UserInterface.WPFWrappers.Collections
{
    /// <summary>
    /// WPFDockableToolbarCollection
    /// </summary>
    public class WPFDockableToolbarCollection : List<ISelmerelDockableToolBar>, ISelmerelBarManagerDockableToolBarCollection
    {
        /// <summary>
        /// ISelmerelDockableToolBar
        /// </summary>
        public ISelmerelDockableToolBar this[string key]
        {
            // When no toolbar has the key, IndexOf returns -1 and the list indexer throws
            // ArgumentOutOfRangeException rather than returning null.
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
            // Reading starts at source position arrayIndex while writing starts at slot 0, so 5
            // items with arrayIndex 2 put items 2 to 4 into slots 0 to 2.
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

        /// <summary>
        /// ToArray
        /// </summary>
        ISelmerelDockableToolBar[] ISelmerelBarManagerDockableToolBarCollection.ToArray()
        {
            return ToArray();
        }
    }
}
