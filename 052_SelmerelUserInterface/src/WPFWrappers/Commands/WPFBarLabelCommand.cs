using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarLabelCommand
    /// </summary>
    public class WPFBarLabelCommand : WPFBarCommand, ISelmerelBarLabelCommand
    {
        /// <summary>
        /// WPFBarLabelCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        public WPFBarLabelCommand(string category, string name, string text) : base(category, name, text)
        {
            // The base constructor has already set Text and MenuItemText. This repeats the same
            // assignment, and because the value is equal it raises no PropertyChanged.
            Text = text;
        }

        /// <summary>
        /// WPFBarLabelCommand constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarLabelCommand(ICommand command) : base(command.Category, command.Name, command.MenuItemText)
        {
            Text = command.MenuItemText;
            // Command is assigned after the base constructor, so MenuImage is never copied into
            // Image for labels.
            Command = command;
        }

        /// <summary>
        /// WPFBarLabelCommand constructor
        /// </summary>
        /// <param name="command">WPFBarLabelCommand</param>
        public WPFBarLabelCommand(WPFBarLabelCommand command) : base(command.Category, command.Name, command.Text)
        {
            // This copies Category, Name and Text only. The source's Command, Image and state are
            // not carried over, and its Text has already had its first '&' rewritten.
            Text = command.Text;
        }

        /// <summary>
        /// SetBarLabelCommand
        /// </summary>
        /// <param name="command">ISelmerelBarLabelCommand</param>
        public void SetBarLabelCommand(ISelmerelBarLabelCommand command)
        {
            // Stored only; nothing in the shown code reads it.
            _barLabelCommand = command;
        }

        /// <summary>
        /// ISelmerelBarLabelCommand instance
        /// </summary>
        private ISelmerelBarLabelCommand _barLabelCommand;
    }
}
