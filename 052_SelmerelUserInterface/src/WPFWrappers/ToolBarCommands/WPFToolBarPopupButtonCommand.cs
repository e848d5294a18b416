/*
 * A popup toolbar button built either around an ICommand, whose MenuItemText becomes the button
 * text, or from a category and name, where the name doubles as the text.
 */
using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;

namespace Selmerel.UserInterface.WPFWrappers.ToolBarCommands
{
    public class WPFToolBarPopupButtonCommand : WPFBarPopupButtonCommand, IToolbarButtonBase
    {
        private ICommand _Command;

        public WPFToolBarPopupButtonCommand(string category, string name, ICommand command) : base(category, name, command.MenuItemText)
        {
            Command = command;
        }

        public WPFToolBarPopupButtonCommand(ICommand command) : base(command.Category, command.Name, command.MenuItemText)
        {
            Command = command;
        }

        public WPFToolBarPopupButtonCommand(string category, string name) : base(category, name, name)
        {
        }

        /// <summary>
        /// Sets a separate tooltip and switches tooltips on; the other constructors leave
        /// ToolTipEnabled as the base sets it.
        /// </summary>
        public WPFToolBarPopupButtonCommand(string category, string name, string tooltipText) : base(category, name, name)
        {
            ToolTipText = tooltipText;
            ToolTipEnabled = true;
        }

        private void SetButtonProperties(Selmerel.Core.ICommand command)
        {
            // Takes the toolbar image, or the menu image if there is none, scaled to 20 by 20. The
            // result is cast to a WPF ImageSource, so the icon manager must return one.
            Image = (System.Windows.Media.ImageSource)JaldaLinContext.Client.IconManager.ResizeImage(command.ToolbarImage ?? command.MenuImage, 20, 20);
            ToolTipText = command.TooltipText;
            ToolTipEnabled = true;
        }
    }
}
