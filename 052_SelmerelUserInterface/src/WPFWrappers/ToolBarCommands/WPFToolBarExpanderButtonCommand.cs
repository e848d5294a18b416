/*
 * A toolbar variant of the expander button command that adds no behaviour. Both constructors pass
 * category, name, text and, in one case, the enabled flag straight to WPFBarExpanderButtonCommand.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;

namespace Selmerel.UserInterface.WPFWrappers.ToolBarCommands
{
    public class WPFToolBarExpanderButtonCommand : WPFBarExpanderButtonCommand
    {
        public WPFToolBarExpanderButtonCommand(string category, string name, string text) 
            : base(category, name, text)
        {
        }
        
        public WPFToolBarExpanderButtonCommand(string category, string name, string text, bool enabled) 
            : base(category, name, text, enabled)
        {
        }
    }
}
