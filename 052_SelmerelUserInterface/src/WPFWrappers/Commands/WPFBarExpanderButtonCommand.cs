using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarExpanderButtonCommand
    /// </summary>
    public class WPFBarExpanderButtonCommand : WPFBarButtonCommand, ISelmerelCompositeCommand, ISelmerelBarExpanderButtonCommand
    {
        /// <summary>
        /// ISelmerelBarCommandLinkCollection CommandLinks
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks { get; set; } = new WPFBarCommandLinkCollection();

        /// <summary>
        /// WPFBarExpanderButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        public WPFBarExpanderButtonCommand(string category, string name, string text)
            : base(category, name, text)
        {

        }

        /// <summary>
        /// WPFBarExpanderButtonCommand constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarExpanderButtonCommand(ICommand command)
            : base(command)
        {
        }

        /// <summary>
        /// WPFBarExpanderButtonCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFBarExpanderButtonCommand(string category, string name, string text, bool enabled)
            : base(category, name, text, enabled)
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
        /// object's expander item populate style option
        /// </summary>
        public SelmerelBarExpanderButtonCommandPopulationStyle PopulationStyle
        {
            get;
            set;
        }


        /// <summary>
        /// UI required command
        /// </summary>
        public new ISelmerelBarCommand UiBarCommand { get; set; }


        /// <summary>
        /// Creates a new command link.
        /// </summary>
        public new ISelmerelBarCommandLink CreateCommandLink()
        {
            // This hides the base method rather than overriding it. A call made through a
            // WPFBarCommand reference still creates a plain WPFBarCommandLink.
            return new WPFBarExpanderButtonLink(this);
        }

        /// <summary>
        /// Add link.
        /// </summary>
        public void AddLink(ISelmerelBarCommandLink link)
        {
            // Links are only appended; nothing checks for duplicates, so the same link can be
            // added more than once.
            CommandLinks.Add(link);
        }
    }
}
