using System.Linq;
using Selmerel.Core;
using Selmerel.BaseControls.Common;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFRecentRepositoryBarPopupButtonCommand
    /// </summary>
    public class WPFRecentRepositoryBarPopupButtonCommand :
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
        /// WPFRecentRepositoryBarPopupButtonCommand constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFRecentRepositoryBarPopupButtonCommand(ICommand command)
            : base(command)
        {
        }

        /// <summary>
        /// WPFRecentRepositoryBarPopupButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        public WPFRecentRepositoryBarPopupButtonCommand(string category, string name, string text)
            : base(category, name, text)
        {
        }

        /// <summary>
        /// WPFRecentRepositoryBarPopupButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFRecentRepositoryBarPopupButtonCommand(string category, string name, string text, bool enabled)
            : base(category, name, text, enabled)
        {
        }

        /// <summary>
        /// Object's active state.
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
            CommandLinks.Add(item);
        }

        /// <summary>
        /// Gets the default links collection.
        /// </summary>
        public ISelmerelBarCommandLinkCollection DefaultCommandLinks
        {
            get { return CommandLinks; }
        }

        /// <summary>
        /// Defines whether a drop down arrow is shown
        /// </summary>
        public bool ShowDropDownArrow { get; set; }

        /// <summary>
        /// Creates a new command link.
        /// </summary>
        public ISelmerelBarCommandLink CreateCommandLink(bool beginAGroup = false)
        {
            // The new link does not share this command's CommandLinks.
            return new WPFBarPopupButtonLink(this, beginAGroup);
        }

        /// <summary>
        /// Enabled only when the command allows it and recent items exist for the category
        /// </summary>
        public override void SetEnabled()
        {
            // The base result is applied first, then narrowed. If no recent entries exist, the
            // button is disabled even when its command allows it.
            base.SetEnabled();
            Enabled = Enabled && IsMruItemExists(Category);
        }

        private bool IsMruItemExists(string category)
        {
            // Without a category there is no list to look up, so the button stays disabled.
            if (string.IsNullOrWhiteSpace(category))
            {
                return false;
            }
            // The list key is the category with "Mru" appended, so the category "Repository" looks
            // up "RepositoryMru". The list is queried on every SetEnabled call.
            return DefaultManager.GetFileMruList(category + "Mru").Any();
        }
    }
}
