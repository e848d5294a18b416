/*
 * A toolbar label. The command overload builds it from the command's category, name and menu text
 * with image index -1, without storing the command.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ToolBarLabelCommand : UiBarLabelCommand
    {
        public ToolBarLabelCommand(string category, string name, string text, int imageIndex)
                : base(category, name, text, imageIndex)
        { }

        public ToolBarLabelCommand(ICommand command)
                : base(command.Category, command.Name, command.MenuItemText, -1)
        { }
    }
}
