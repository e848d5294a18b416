using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;
using Selmerel.BaseControls.Common;
using Selmerel.UserInterface.WPFWrappers.Collections;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarPopupButtonCommand
    /// </summary>
    public class WPFBarPopupButtonCommand :
        WPFBarButtonCommand,
        ISelmerelBarPopupButtonCommand,
        IHasDefaultCommandLinks,
        ISelmerelCompositeCommand
    {
        /// <summary>
        /// ISelmerelBarCommandLinkCollection CommandLinks
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks { get; set; } = new WPFBarCommandLinkCollection();


        /// <summary>
        /// WPFBarPopupButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        public WPFBarPopupButtonCommand(string category, string name, string text)
            : base(category, name, text)
        {

        }

        /// <summary>
        /// WPFBarPopupButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFBarPopupButtonCommand(string category, string name, string text, bool enabled)
            : base(category, name, text, enabled)
        {

        }

        /// <summary>
        /// WPFBarPopupButtonCommand construct
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarPopupButtonCommand(ICommand command)
            : base(command)
        {
        }

        /// <summary>
        /// Object's active state. BarManager sets this value when the ISelmerelBarCommandLink is linked to an ISelmerelBarPopupButtonCommand.
        /// </summary>
        public bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Adds CommandLink.
        /// </summary>
        /// <param name="item">ISelmerelBarCommandLink</param>
        public void AddLink(ISelmerelBarCommandLink item)
        {
            // Links are appended to the same list that DefaultCommandLinks returns.
            CommandLinks.Add(item);
        }

        /// <summary>
        /// Gets the default links collection.
        /// </summary>
        public ISelmerelBarCommandLinkCollection DefaultCommandLinks
        {
            // This is the same instance as CommandLinks, not a copy, so changes made through
            // either are seen by both.
            get { return CommandLinks; }
        }

        /// <summary>
        /// Defines whether an icon should be show alongside popup button
        /// </summary>
        public bool ShowDropDownArrow { get; set; } = true;

        /// <summary>
        /// Creates a new command link.
        /// </summary>
        public ISelmerelBarCommandLink CreateCommandLink(bool beginAGroup = false)
        {
            // The link is a popup link, so it carries no child list. Its CommandLinks stays null
            // until it is assigned.
            return new WPFBarPopupButtonLink(this, beginAGroup);
        }
    }
}
