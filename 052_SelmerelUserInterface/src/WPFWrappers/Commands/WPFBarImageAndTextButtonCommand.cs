using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarImageAndTextButtonCommand
    /// </summary>
    public class WPFBarImageAndTextButtonCommand : WPFBarButtonCommand, ISelmerelBarCommand
    {
        /// <summary>
        /// WPFBarImageAndTextButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        public WPFBarImageAndTextButtonCommand(string category, string name, string text)
            : base(category, name, text)
        {

        }

        /// <summary>
        /// WPFBarImageAndTextButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFBarImageAndTextButtonCommand(string category, string name, string text, bool enabled)
            : base(category, name, text, enabled)
        {

        }

        /// <summary>
        /// WPFBarImageAndTextButtonCommand constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarImageAndTextButtonCommand(ICommand command)
            : base(command)
        {
        }
    }
}
