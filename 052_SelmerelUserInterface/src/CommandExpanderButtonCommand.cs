using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Media;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface
{
    /// <summary>
    /// Represents a command expander button for the menu bar.
    /// </summary>
    public class CommandExpanderButtonCommand : MenuItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandExpanderButtonCommand"/> class with the specified name.
        /// </summary>
        /// <param name="name">The name of the command expander button.</param>
        public CommandExpanderButtonCommand(string name) => Header = name;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandExpanderButtonCommand"/> class with the specified command link.
        /// </summary>
        /// <param name="commandLink">The command link associated with the button.</param>
        public CommandExpanderButtonCommand(ISelmerelBarCommandLink commandLink)
        {
            // This overload binds no tooltip.
            Header = commandLink.CommandCore.Text;
            UiCommand = commandLink.CommandCore;

            Click += MenuItemCommand_Click;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandExpanderButtonCommand"/> class with the specified command.
        /// </summary>
        /// <param name="command">The command associated with the button.</param>
        public CommandExpanderButtonCommand(ISelmerelBarCommand command)
        {
            Header = command.Text;
            UiCommand = command;
            // The tooltip is read once here; later changes to the command's tooltip text are not
            // reflected.
            ToolTip = UiCommand.Command?.TooltipText;

            Click += MenuItemCommand_Click;
        }

        /// <summary>
        /// Event handler for the Click event of the MenuItemCommand.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event arguments.</param>
        private async void MenuItemCommand_Click(object sender, RoutedEventArgs e)
        {
            // Clicking with no inner command does nothing, rather than throwing.
            if (UiCommand.Command == null) return;
            var cmd = UiCommand.Command;

            // Async commands are awaited so exceptions surface on the UI dispatcher rather than
            // being lost on a discarded task.
            if (cmd.IsAsync)
            {
                await cmd.RunCommandAsync();
            }
            else
            {
                cmd.RunCommand();
            }
        }

        /// <summary>
        /// Gets or sets the UI command associated with the command expander button.
        /// </summary>
        public ISelmerelBarCommand UiCommand { get; set; } = null!;
    }
}
