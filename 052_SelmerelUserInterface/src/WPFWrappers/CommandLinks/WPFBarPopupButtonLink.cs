using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.UserInterface.WPFWrappers.CommandLinks
{
    /// <summary>
    /// WPFBarPopupButtonLink
    /// </summary>
    public class WPFBarPopupButtonLink : WPFBarCommandLink, ISelmerelBarPopupButtonLink, ISelmerelCompositeCommand
    {
        /// <summary>
        /// WPFBarPopupButtonLink constructor
        /// </summary>
        /// <param name="commandLink">ISelmerelBarCommandLink</param>
        public WPFBarPopupButtonLink(ISelmerelBarCommandLink commandLink) : base(commandLink)
        {
        }

        /// <summary>
        /// WPFBarPopupButtonLink constructor
        /// </summary>
        /// <param name="command">ISelmerelBarButtonCommand</param>
        /// <param name="beginAGroup">bool</param>
        public WPFBarPopupButtonLink(ISelmerelBarButtonCommand command, bool beginAGroup)
            : base(command, beginAGroup)
        {

        }

        /// <summary>
        /// full collection o link items
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks { get; set; }

        /// <summary>
        /// Object's active state. BarManager sets this value when the ISelmerelBarCommandLink is linked to an ISelmerelBarPopupButtonCommand.
        /// </summary>
        public bool Active { get; set; }


        /// <summary>
        /// ISelmerelBarPopupButtonCommand
        /// </summary>
        ISelmerelBarPopupButtonCommand ISelmerelBarPopupButtonLink.Command { get; }

        /// <summary>
        /// Add link
        /// </summary>
        /// <param name="item"></param>
        public void AddLink(ISelmerelBarCommandLink item)
        {
            CommandLinks.Add(item);
        }
    }
}
