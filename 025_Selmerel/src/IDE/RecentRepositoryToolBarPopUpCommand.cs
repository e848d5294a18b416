/*
 * A popup toolbar button of type PopupButton that exposes the link collection of its underlying
 * wrapper. Setting Command stores it and, for a non-null value, sets a 20 by 20 image taken from
 * the toolbar image or else the menu image, plus the command's tooltip. AddLink appends to the
 * wrapper's default links, which CommandLinks returns unchanged.
 */
using System.Diagnostics;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WrapperContainers.Commands;
using Selmerel.UserInterface.Interfaces;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE
{
    [DebuggerDisplay("{GetType().Name} {FullName}")]
    public class RecentRepositoryToolBarPopUpCommand : UiBarCommand, ISelmerelBarPopupButtonCommand
    {
        /// <summary>
        /// Backs the Command override; the setter, not this field, applies the button properties.
        /// </summary>
        private ICommand _Command;
        public RecentRepositoryToolBarPopUpCommand(ICommand command)
            : base(SelmerelCommandType.PopupButton, command)
        {
        }

        public RecentRepositoryToolBarPopUpCommand(string fullName, string toolTipText = null, int imageIndex = -1)
            : base(SelmerelCommandType.PopupButton, fullName, toolTipText, imageIndex)
        { }

        public RecentRepositoryToolBarPopUpCommand(string category, string name, string text, int imageIndex = -1)
            : base(SelmerelCommandType.PopupButton, category, name, text, imageIndex)
        { }


        /// <summary>
        /// Throws InvalidCastException if the wrapper is not an ISelmerelBarPopupButtonCommand.
        /// </summary>
        public ISelmerelBarCommandLinkCollection DefaultCommandLinks => ((ISelmerelBarPopupButtonCommand)Wrapper).DefaultCommandLinks;

        public bool Active { get; set; }

        /// <summary>
        /// Returns the same collection as DefaultCommandLinks, so it carries the same cast
        /// requirement.
        /// </summary>
        public ISelmerelBarCommandLinkCollection CommandLinks => DefaultCommandLinks;

        public void AddLink(ISelmerelBarCommandLink item)
        {
            CommandLinks.Add(item);
        }

        public override ICommand Command
        {
            get { return _Command; }
            set
            {
                _Command = value;
                if (value != null)
                {
                    SetButtonProperties(value);
                }
            }
        }

        public bool ShowDropDownArrow { get; set; }

        private void SetButtonProperties(ICommand command)
        {
            // The toolbar image wins over the menu image. The cast throws InvalidCastException if
            // the chosen image is not an ImageSource.
            Image = IconManager.ResizeImage((ImageSource)(command.ToolbarImage ?? command.MenuImage), 20, 20);
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
        }
    }
}
