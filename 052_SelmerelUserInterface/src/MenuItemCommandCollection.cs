/*
 * Holds menu item commands as a list and finds one either by reference equality with a given
 * composite command or by its command's full name, returning the first match or null.
 */
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.UserInterface
{
    public class MenuItemCommandCollection : List<MenuItemCommand>
    {
        public MenuItemCommand GetMenuItemWithCommand(ISelmerelCompositeCommand command)
        {
            return this.Where(i => i.UiCommand == command).FirstOrDefault();
        }

        public MenuItemCommand GetMenuItemWithName(string fullName)
        {
            return this.Where(i => i.UiCommand.FullName == fullName).FirstOrDefault();
        }
    }
}
