using System;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.UserInterface.WPFWrappers.Collections
{
    /// <summary>
    /// WPFBarModeCollection
    /// </summary>
    public class WPFBarModeCollection : List<string>, ISelmerelBarModeCollection
    {
        /// <summary>
        /// AddRange
        /// </summary>
        /// <param name="items">string[] items</param>
        public void AddRange(string[] items)
        {
            // Each string is added individually. Duplicates and nulls are kept.
            foreach (string item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// CopyTo
        /// </summary>
        /// <param name="array">Array array</param>
        /// <param name="arrayIndex">int arrayIndex</param>
        public void CopyTo(Array array, int arrayIndex)
        {
            // The as cast turns an array that is not a string[] into null, which then throws
            // ArgumentNullException.
            base.CopyTo(array as string[], arrayIndex);
        }

        /// <summary>
        /// ToArray
        /// </summary>
        string[] ISelmerelBarModeCollection.ToArray()
        {
            return ToArray();
        }
    }
}
