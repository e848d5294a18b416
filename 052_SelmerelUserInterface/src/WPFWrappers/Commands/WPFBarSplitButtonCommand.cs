using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarSplitButtonCommand
    /// </summary>
    public class WPFBarSplitButtonCommand : WPFBarButtonCommand, ISelmerelCompositeCommand, ISelmerelBarSplitButtonCommand
    {
        /// <summary>
        /// ISelmerelBarCommandLinkCollection CommandLinks
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks { get; } = new WPFBarCommandLinkCollection();

        /// <summary>
        /// WPFBarSplitButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        public WPFBarSplitButtonCommand(string category, string name, string text)
            : base(category, name, text)
        {

        }

        /// <summary>
        /// WPFBarSplitButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFBarSplitButtonCommand(string category, string name, string text, bool enabled)
            : base(category, name, text, enabled)
        {

        }

        /// <summary>
        /// WPFBarSplitButtonCommand constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarSplitButtonCommand(ICommand command)
            : base(command)
        {
        }

        /// <summary>
        /// Object's active state. BarManager sets this value when the ISelmerelBarCommandLink is linked to an ISelmerelBarPopupButtonCommand.
        /// </summary>
        public new bool Active
        {
            // This hides any inherited Active member, so the value depends on the static type the
            // caller uses.
            get;
            set;
        }

        /// <summary>
        /// Gets the default links collection.
        /// </summary>
        public ISelmerelBarCommandLinkCollection DefaultCommandLinks
        {
            // This returns the read-only CommandLinks instance itself.
            get { return CommandLinks; }
        }

        /// <summary>
        /// Adds link.
        /// </summary>
        public void AddLink(ISelmerelBarCommandLink link)
        {
            // Links are only appended here; there is no duplicate check.
            CommandLinks.Add(link);
        }
    }
}
