using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;

namespace Selmerel.UserInterface.WPFWrappers.CommandLinks
{
    /// <summary>
    /// WPFBarExpanderButtonLink
    /// </summary>
    public class WPFBarExpanderButtonLink : WPFBarCommandLink, ISelmerelBarExpanderButtonLink
    {
        /// <summary>
        /// WPFBarExpanderButtonLink constructor
        /// </summary>
        /// <param name="commandLink">ISelmerelBarCommandLink</param>
        public WPFBarExpanderButtonLink(ISelmerelBarCommandLink commandLink) : base(commandLink)
        {
        }

        /// <summary>
        /// WPFBarExpanderButtonLink constructor
        /// </summary>
        /// <param name="command">ISelmerelBarButtonCommand</param>
        /// <param name="beginAGroup">bool</param>
        public WPFBarExpanderButtonLink(ISelmerelBarButtonCommand command, bool beginAGroup = false) :
            base(command, beginAGroup)
        {
            // The command must implement ISelmerelBarExpanderButtonCommand, or this throws.
            Command = (ISelmerelBarExpanderButtonCommand)command;
        }

        /// <summary>
        /// ISelmerelBarExpanderButtonCommand
        /// </summary>
        public ISelmerelBarExpanderButtonCommand Command { get; set; }


        /// <summary>
        /// ISelmerelBarCommand
        /// </summary>
        public new ISelmerelBarCommand CommandCore => ((IIsBarCommandWrapper)Command)?.UiBarCommand ?? base.CommandCore;
    }
}
