/*
 * Holds arbitrary objects for the object-collection interface; AddRange takes a non-generic
 * ICollection and appends each element in enumeration order through List.Add.
 */
using System.Collections;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.UserInterface.WPFWrappers.Collections
{
    /// <summary>
    /// WPFObjectCollection
    /// </summary>
    internal class WPFObjectCollection : List<object>, ISelmerelObjectCollection
    {
        /// <summary>
        /// AddRange
        /// </summary>
        /// <param name="collection">ICollection</param>
        public void AddRange(ICollection collection)
        {
            foreach (object obj in collection)
            {
                Add(obj);
            }
        }
    }
}
