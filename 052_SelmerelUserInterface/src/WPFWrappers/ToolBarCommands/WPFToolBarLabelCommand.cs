/*
 * A toolbar label whose text is either given directly or taken from a command's MenuItemText. Each
 * constructor also assigns Text itself, after passing the same string to WPFBarLabelCommand.
 */
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;

namespace Selmerel.UserInterface.WPFWrappers.ToolBarCommands
{
    public class WPFToolBarLabelCommand : WPFBarLabelCommand
    {
        public WPFToolBarLabelCommand(string category, string name, string text) : base(category, name, text)
        {
            Text = text;
        }

        public WPFToolBarLabelCommand(ICommand command) : base(command.Category, command.Name, command.MenuItemText)
        {
            Text = command.MenuItemText;
        }
    }
}
