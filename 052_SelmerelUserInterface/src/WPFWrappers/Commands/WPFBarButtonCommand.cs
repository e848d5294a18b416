/*
 * A button-style bar command that only adds constructors to WPFBarCommand: four pass their
 * arguments to base constructors, and one assigns the properties itself.
 */
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    public class WPFBarButtonCommand : WPFBarCommand, ISelmerelBarButtonCommand
    {
        
        public WPFBarButtonCommand()
        {        
        }

        public WPFBarButtonCommand(string category, string name, Selmerel.Core.ICommand command) : base(category, name, command)
        {        
        }

        public WPFBarButtonCommand(string category, string name, string text, bool enabled) : base(category, name, text, enabled)
        {        
        }

        /// <summary>
        /// Runs the parameterless base constructor and then sets Text and MenuItemText to the same
        /// string, so the label and the menu entry start out identical.
        /// </summary>
        public WPFBarButtonCommand(string category, string name, string menuItemText)
        {
            Category = category;
            Name = name;
            Text = menuItemText;
            MenuItemText = menuItemText;
        }

        public WPFBarButtonCommand(Selmerel.Core.ICommand command) : base(command)
        {        
        }
        
        
        
    }
}
