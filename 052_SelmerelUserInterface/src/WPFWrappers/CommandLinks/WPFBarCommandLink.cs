using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using System.Windows.Media;

namespace Selmerel.UserInterface.WPFWrappers.CommandLinks
{
    /// <summary>
    /// WPFBarCommandLink
    /// </summary>
    public class WPFBarCommandLink : ISelmerelBarCommandLink
    {
        /// <summary>
        /// WPFBarCommandLink constructor
        /// </summary>
        /// <param name="command">ISelmerelBarButtonCommand</param>
        /// <param name="beginAGroup">bool</param>
        public WPFBarCommandLink(ISelmerelBarButtonCommand command, bool beginAGroup = false)
        {
            CommandCore = command;
            BeginAGroup = beginAGroup;
        }

        /// <summary>
        /// WPFBarCommandLink constructor
        /// </summary>
        /// <param name="commandLink">ISelmerelBarCommandLink</param>
        public WPFBarCommandLink(ISelmerelBarCommandLink commandLink)
        {
            // Text and DisplayStyle are not copied, so a clone starts with a null Text and the
            // default DisplayStyle.
            CommandCore = commandLink.CommandCore;
            BeginAGroup = commandLink.BeginAGroup;
            Enabled = commandLink.Enabled;
            Visible = commandLink.Visible;
            Image = commandLink.Image;
        }


        /// <summary>
        /// bool
        /// </summary>
        public bool BeginAGroup { get; set; }


        /// <summary>
        /// LinkedSelmerelBarCommandDisplayStyle
        /// </summary>
        public SelmerelBarCommandLinkDisplayStyle DisplayStyle { get; set; }


        /// <summary>
        /// ISelmerelBarCommand
        /// </summary>
        public ISelmerelBarCommand CommandCore { get; set; }


        /// <summary>
        /// SelmerelDefaultableBoolean
        /// </summary>
        public SelmerelDefaultableBoolean Enabled { get; set; }


        /// <summary>
        /// ImageSource
        /// </summary>
        public ImageSource Image { get; set; }


        /// <summary>
        /// string
        /// </summary>
        public string Text { get; set; }


        /// <summary>
        /// bool
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Clone
        /// </summary>
        public ISelmerelBarCommandLink Clone()
        {
            return new WPFBarCommandLink(this);
        }

        /// <summary>
        /// gets enabled state
        /// </summary>
        public bool GetEnabled()
        {
            // Only an explicit True counts as enabled. The default value, and any other value,
            // gives false.
            return Enabled == SelmerelDefaultableBoolean.True;
        }
    }
}
