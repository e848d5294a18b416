/*
 * Inserts command links into a toolbar or menu relative to an item found by full name, and logs
 * each insertion so it can be undone. Every Add overload builds links and ends in the link-array
 * overload, which picks the target collection and position. RemoveAllCommands walks the log
 * backwards, removes the entries and refreshes the toolbar; disposal runs it when the constructor
 * flag is true, the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.IDE
{
    public class MenuModifier : DisposableBase
    {
        /// <summary>
        /// One entry per inserted link, holding its command's full name and target collection;
        /// RemoveAllCommands reads and then clears it.
        /// </summary>
        private List<CommandAdded> CommandLinksAdded { get; } = new List<CommandAdded>();


        public MenuModifier(ISelmerelDockableToolBar toolBar, bool removeItemsOnDispose = true)
        {
            RemoveItemsOnDispose = removeItemsOnDispose;
            this._toolBar = toolBar;
        }

        bool RemoveItemsOnDispose { get; }
        ISelmerelDockableToolBar _toolBar { get; }

        public void Add(string fullName, CommandAddType addType, params ISelmerelBarCommand[] commands)
        {
            var links = commands.Select(item => item.CreateCommandLink()).ToArray();
            Add(fullName, addType, links);
        }

        public void Add(string fullName, CommandAddType addType, params Type[] types)
        {
            var links = MakeLinks(types).ToArray();
            Add(fullName, addType, links);
        }

        public void Add(string fullName, CommandAddType addType, Type type, bool beginAGroup)
        {
            var link = ToolBarBuilderBase.MakeLink(type);
            // Marks this link as starting a new group, the same flag MakeLinks sets after a
            // separator type.
            link.BeginAGroup = beginAGroup;

            Add(fullName, addType, new[] { link });
        }

        public void Add(string fullName, ISelmerelBarCommand command, CommandAddType addType, bool beginAGroup = false)
        {
            var link = command.CreateCommandLink();
            link.BeginAGroup = beginAGroup;

            Add(fullName, addType, new[] { link });
        }

        public void Add(string fullName, CommandAddType addType, params ISelmerelBarCommandLink[] links)
        {
            ISelmerelBarCommandLinkCollection collection;
            // Inserts at consecutive positions from offset, keeping the given order, then logs
            // every link of the outer links array with the chosen collection.
            void Add(IReadOnlyList<ISelmerelBarCommandLink> linksToAdd, int offset)
            {
                for (int i = 0; i < linksToAdd.Count; i++)
                {
                    collection.Insert(offset + i, linksToAdd[i]);
                }
                links.ForEach(item =>
                {
                    CommandLinksAdded.Add(new CommandAdded(item.CommandCore.FullName, collection));
                });
            }

            var foundAsLinks = _toolBar.CommandLinks.FindCommandLinkWithAncestors(fullName);

            // Precedence makes this: no match, or (exactly one match and Before or After). A
            // single match is a top-level item, so its siblings are the toolbar's own links.
            // A nested match's siblings are its direct parent's children, used for Before or After;
            // the match comes first in foundAsLinks and its parent second.
            // Otherwise the links go among the children of the deepest match.
            if (foundAsLinks.Length == 0 || foundAsLinks.Length == 1 && addType is CommandAddType.Before or CommandAddType.After)
            {
                collection = _toolBar.CommandLinks;
            }
            else if (addType is CommandAddType.Before or CommandAddType.After)
            {
                collection = ((IHasDefaultCommandLinks)foundAsLinks[1].CommandCore).DefaultCommandLinks;
            }
            else
            {
                collection = ((IHasDefaultCommandLinks)foundAsLinks[foundAsLinks.Length - 1].CommandCore).DefaultCommandLinks;
            }

            switch (addType)
            {
                case CommandAddType.After:
                    // After puts the first new link right behind the match: a match at index 2
                    // gives the new links positions 3, 4 and so on.
                    var index = collection.IndexOf(fullName);
                    Add(links, index + 1);
                    break;
                case CommandAddType.Before:
                    index = collection.IndexOf(fullName);
                    // Before inserts at the match's own index, pushing the match down behind the
                    // new links.
                    Add(links, index);
                    break;
                case CommandAddType.BeforeFirstChild:
                    // Recomputes the collection from the deepest match, replacing the one chosen
                    // above; with no match it falls back to the toolbar's DefaultCommandLinks.
                    collection = ((IHasDefaultCommandLinks)foundAsLinks.LastOrDefault()?.CommandCore)?.DefaultCommandLinks ?? _toolBar.DefaultCommandLinks;
                    Add(links, 0);
                    break;
                case CommandAddType.AfterLastChild:
                    collection = ((IHasDefaultCommandLinks)foundAsLinks.LastOrDefault()?.CommandCore)?.DefaultCommandLinks ?? _toolBar.DefaultCommandLinks;
                    Add(links, collection.Count);
                    break;
                default:
                    // Any other enum value throws before anything is inserted or logged.
                    throw new ArgumentOutOfRangeException(nameof(addType), addType, null);
            }
        }

        private IEnumerable<ISelmerelBarCommandLink> MakeLinks(IEnumerable<Type> commandsToAdd)
        {
            // A CommandSeparator type yields no link and only sets BeginAGroup on the next real
            // link: A, separator, B yields A and B, with B starting a group. A trailing separator
            // is dropped and repeated ones count as one.
            var addSeparator = false;
            foreach(var commandType in commandsToAdd)
            {
                if (commandType == typeof(CommandSeparator))
                {
                    addSeparator = true;
                }
                else
                {
                    var commandLink = ToolBarBuilderBase.MakeLink(commandType);
                    if (addSeparator)
                    {
                        commandLink.BeginAGroup = true;
                        addSeparator = false;
                    }
                    yield return commandLink;
                }
            }
        }

        public void RemoveAllCommands()
        {
            // Walks the log newest first and finds each entry again by full name in its
            // collection; entries no longer present are skipped.
            for (var i = CommandLinksAdded.Count - 1; i >= 0; i--)
            {
                var commandRemoved = CommandLinksAdded[i];
                var index = commandRemoved.Collection.IndexOf(commandRemoved.FullName);
                if (index >= 0)
                {
                    commandRemoved.Collection.RemoveAt(index);
                }
            }

            // Refreshes the toolbar once after all removals, then empties the log so a second call
            // removes nothing.
            ApplyChanges();

            CommandLinksAdded.Clear();
        }

        public void ApplyChanges()
        {
            // Marks the toolbar for redraw, then recomputes its layout; Add does not refresh the
            // toolbar itself, so call this after adding.
            _toolBar.Invalidate();
            _toolBar.UpdateLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removal runs only for managed disposal with RemoveItemsOnDispose true; otherwise
                // the added links stay on the toolbar.
                if (RemoveItemsOnDispose)
                {
                    RemoveAllCommands();
                }
            }
            base.Dispose(disposing);
        }
    }

    class CommandAdded
    {
        public CommandAdded(string fullName, ISelmerelBarCommandLinkCollection collection)
        {
            FullName = fullName;
            Collection = collection;
        }

        public string FullName { get; set; }
        public ISelmerelBarCommandLinkCollection Collection { get; set; }
    }
}
