/*
 * An expander toolbar button that only forwards each constructor overload to
 * UiBarExpanderButtonCommand: by category, name, text and image index with an optional enabled
 * flag, by full name, or by command. It adds no behaviour of its own.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class ToolBarExpanderButtonCommand : UiBarExpanderButtonCommand
    {
        public ToolBarExpanderButtonCommand(string category, string name, string text, int imageIndex)
            : base(category, name, text, imageIndex) { }

        public ToolBarExpanderButtonCommand(string category, string name, string text, int imageIndex, bool enabled)
            : base(category, name, text, imageIndex, enabled) { }

        public ToolBarExpanderButtonCommand(string fullName)
            :base(fullName) { }

        public ToolBarExpanderButtonCommand(ICommand command)
            : base(command) { }

    }
}
