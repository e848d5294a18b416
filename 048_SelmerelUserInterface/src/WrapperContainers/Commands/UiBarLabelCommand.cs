using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.Core;

namespace Selmerel.UserInterface.WrapperContainers.Commands
{
    /// <summary>
    /// Wrapping Label Command for other kind of UI
    /// </summary>
    public class UiBarLabelCommand : UiBarCommand, ISelmerelBarLabelCommand
    {
        /// <summary>
        /// Constructor to create command
        /// </summary>
        /// <param name="category"></param>
        /// <param name="name"></param>
        /// <param name="text"></param>
        /// <param name="imageIndex"></param>

        public UiBarLabelCommand(string category, string name, string text, int imageIndex = -1)
            : base(SelmerelCommandType.Label, category, name, text, imageIndex)
        {
        }

        /// <summary>
        /// Constructor to create command
        /// </summary>

        public UiBarLabelCommand(string category, string name, string text, int imageIndex, bool enabled)
            : base(SelmerelCommandType.Label, category, name, text, imageIndex)
        {
        }

        /// <summary>
        /// Constructor to create command using command interface
        /// </summary>
        /// <param name="command"></param>

        public UiBarLabelCommand(ICommand command) : base(SelmerelCommandType.Label, command)
        {
        }

        /// <summary>
        /// event for label changed, it will not implemented in other library
        /// </summary>
        public event EventHandler<EventArgs> LabelChanged;
    }
}
