using System;
using System.Collections.Generic;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.WPFWrappers.Collections
{
    /// <summary>
    /// WPFBarCommandLinkCollection
    /// </summary>
    public class WPFBarCommandLinkCollection : List<ISelmerelBarCommandLink>, ISelmerelBarCommandLinkCollection
    {
        /// <summary>
        /// WPFBarCommandLinkCollection constructor
        /// </summary>
        /// <param name="actionAdd">Action actionAdd</param>
        /// <param name="actionClear">Action actionClear</param>
        public WPFBarCommandLinkCollection(Action<ISelmerelBarCommandLink> actionAdd = null, Action actionClear = null)
        {
            // These callbacks let an owner mirror adds and clears. Both are optional, and a null
            // callback is skipped.
            _LinkAdded = actionAdd;
            _LinksClear = actionClear;
        }

        /// <summary>
        /// AddRange
        /// </summary>
        /// <param name="items">ISelmerelBarCommandLink[] items</param>
        public void AddRange(ISelmerelBarCommandLink[] items)
        {
            // Each item goes through Add, so the add callback runs once per item.
            foreach (ISelmerelBarCommandLink item in items)
            {
                Add(item);
            }
        }

        private Action<ISelmerelBarCommandLink> _LinkAdded;
        /// <summary>
        /// Add
        /// </summary>
        /// <param name="link">ISelmerelBarCommandLink</param>
        public new void Add(ISelmerelBarCommandLink link)
        {
            // The list is changed first, so the callback sees the link already in place. The new
            // keyword means calls made through List<T> or IList<T> bypass the callback.
            base.Add(link);
            _LinkAdded?.Invoke(link);
        }


        private Action _LinksClear;
        /// <summary>
        /// Clear
        /// </summary>
        public new void Clear()
        {
            // The clear callback runs after the list is empty. Calls made through a base-type
            // reference skip it.
            base.Clear();
            _LinksClear?.Invoke();
        }


        /// <summary>
        /// Adds an ISelmerelBarCommand instance via its parent link.
        /// </summary>
        /// <param name="command">The command to add a link for.</param>
        /// <param name="beginAGroup">Whether to begin a group on the link. Optional.</param>
        public void Add(ISelmerelBarCommand command, bool beginAGroup = false)
        {
            // CreateCommandLink is resolved on ISelmerelBarCommand, so the link type depends on
            // that interface's implementation.
            var item = command.CreateCommandLink();
            item.BeginAGroup = beginAGroup;
            this.Add(item);
        }

        /// <summary>
        /// determines whether collection contains item with FullName = name
        /// </summary>
        /// <param name="name">FullName of item to find</param>
        /// <param name="displayText">Menu Item text</param>
        public bool Contains(string name, string displayText = null)
        {
            // Only the first entry with a matching FullName is tested against displayText, because
            // IndexOf returns on the first full match.
            return IndexOf(name, false, displayText) >= 0;
        }
        /// <summary>
        /// Copy items to array starting at arrayIndex
        /// </summary>
        /// <param name="array">ISelmerelBarCommandLink[] array</param>
        /// <param name="arrayIndex">int arrayIndex</param>
        public new void CopyTo(ISelmerelBarCommandLink[] array, int arrayIndex)
        {
            // This copies from the collection starting at arrayIndex into the array starting at 0.
            // For example, 5 links with arrayIndex 2 fill array[0] to array[2].
            for (int i = arrayIndex; i < this.Count; i++)
            {
                array[i - arrayIndex] = this[i];
            }
        }

        /// <summary>
        /// ISelmerelBarCommandLink
        /// </summary>
        public ISelmerelBarCommandLink this[string commandFullName] => GetAt(commandFullName);

        /// <summary>
        /// gets item with FullName 
        /// </summary>
        /// <param name="fullName">FullName of item to find</param>
        public ISelmerelBarCommandLink GetAt(string fullName)
        {
            // Throws KeyNotFoundException when the name is missing. It does not return null.
            int targetIndex = IndexOf(fullName);
            if (targetIndex < 0)
            {
                throw new KeyNotFoundException();
            }
            return this[targetIndex];
        }

        /// <summary>
        /// gets index of linked command with FullName = commandFullName
        /// </summary>
        /// <param name="commandFullName">full name</param>
        /// <param name="visibleOnly">visible flag</param>
        /// <param name="displayText">display text</param>
        public int IndexOf(string commandFullName, bool visibleOnly = false, string displayText = null)
        {
            // This is a linear scan. The first match in list order wins, so duplicate names
            // resolve to the earliest entry.
            for (int i = 0; i < this.Count; i++)
            {
                //if checking for visible commands and the command found is not visible skip this iteration
                if (visibleOnly && this[i].CommandCore?.Command?.Visible == false)
                {
                    continue;
                }

                //check if the name specified matches this entry's name
                if (this[i].CommandCore.FullName == commandFullName)
                {
                    //if a display text is specified and this entry has a matching display text, we return this index
                    if (displayText != null)
                    {
                        // When displayText is given, a name match with different text keeps the
                        // scan going.
                        if (this[i].CommandCore?.Command?.MenuItemText == displayText)
                        {
                            return i;
                        }
                    }
                    //else we return this index
                    else
                    {
                        return i;
                    }
                }
            }
            //if we get here we have failed to find a matching entry
            return -1;
        }

        /// <summary>
        /// Removes CommandLinks[index]
        /// </summary>
        /// <param name="index">int index</param>
        public new void RemoveAt(int index)
        {
            var link = this[index];
            base.RemoveAt(index);
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="index">int index</param>
        /// <param name="item">ISelmerelBarCommandLink item</param>
        public new void Insert(int index, ISelmerelBarCommandLink item)
        {
            base.Insert(index, item);
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="item">ISelmerelBarCommandLink item</param>
        public new void Remove(ISelmerelBarCommandLink item)
        {
            if (item == null)
            {
                return;
            }

            // Removal is by FullName, not by reference, so another link with the same name that
            // appears earlier is removed instead.
            int targetIndex = IndexOf(item.CommandCore.FullName);
            if (targetIndex < 0)
            {
                return;
            }
            RemoveAt(targetIndex);
        }

        /// <summary>
        /// ToArray
        /// </summary>
        ISelmerelBarCommandLink[] ISelmerelBarCommandLinkCollection.ToArray()
        {
            return ToArray();
        }
    }
}
