using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.UserInterface.Interfaces;
using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;

using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Collections;
using CommandManager = System.Windows.Input.CommandManager;

namespace Selmerel.UserInterface
{
    /// <summary>
    /// Commands are matched by FullName with ordinal equality; duplicates are allowed and lookups
    /// return the first match.
    /// </summary>
    public class WPFBarCommandCollection : List<ISelmerelBarCommand>, ISelmerelBarCommandCollection
    {
        /// <summary>
        /// Gets a ISelmerelBarCommand by its full name
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public new ISelmerelBarCommand this[string fullName] => base[IndexOf(fullName)];

        /// <summary>
        /// Adds items in array order; a null array throws before anything is added.
        /// </summary>
        public void AddRange(ISelmerelBarCommand[] items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Determines whether a ISelmerelBarCommand is in the collection.
        /// </summary>
        /// <param name="fullName">The fullName of the Command to be searched.</param>
        /// <returns><see langword="true" /> if the Command is in the collection; otherwise, <see
        /// langword="false"
        /// />.</returns>
        public bool Contains(string fullName)
        {
            // Linear scan, so each lookup costs O(n) over the whole list.
            foreach (ISelmerelBarCommand command in this)
            {
                if (command.FullName == fullName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Searches for the ISelmerelBarCommand with the specified fullName and returns the
        /// zero-based index of
        /// its first occurrence in the list.
        /// </summary>
        /// <param name="fullName">The fullName of the Command to be searched</param>
        /// <returns></returns>
        public int IndexOf(string fullName)
        {
            // Returns -1 when absent, which makes the string indexer throw
            // ArgumentOutOfRangeException for an unknown name.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].FullName == fullName)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Explicit implementation hands back a copy of the list as a new array.
        /// </summary>
        ISelmerelBarCommand[] ISelmerelBarCommandCollection.ToArray()
        {
            return ToArray();
        }
    }
}
