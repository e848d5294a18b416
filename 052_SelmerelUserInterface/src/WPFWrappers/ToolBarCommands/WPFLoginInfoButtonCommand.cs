/*
 * A popup toolbar button whose label reports login state. Its IToolBarButton refresh calls keep it
 * enabled. They set both Text and ToolTipText to the logged-in user's name from JaldaLinContext,
 * or to the localized Login string when no user is logged in. Both refresh calls are explicit
 * interface implementations, so they run only through an IToolBarButton reference.
 */
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.Localization;
using Button = System.Windows.Controls.Button;
using MenuItem = System.Windows.Controls.MenuItem;

namespace Selmerel.UserInterface.WPFWrappers.ToolBarCommands
{
    public class WPFLoginInfoButtonCommand : WPFToolBarPopupButtonCommand, IToolBarButton
    {
        public WPFLoginInfoButtonCommand(Selmerel.Core.ICommand command) : base(command)
        {
            Command = command;
        }

        public WPFLoginInfoButtonCommand(string category, string name) : base(category, name)
        { 
        }

        public WPFLoginInfoButtonCommand(string category, string name, Selmerel.Core.ICommand command) : base(category, name, command)
        {
            Command = command;
        }

        public WPFLoginInfoButtonCommand(string category, string name, string tooltipText) : base(category, name, name)
        {
        }
        
        void IToolBarButton.SetEnabled()
        {
            Enabled = true;
        }

        void IToolBarButton.SetChecked()
        {
            if (JaldaLinContext.IsUserLoggedIn)
            {
                Text = ToolTipText = JaldaLinContext.Client.UserContext.Name;
                return;
            }
        
            Text = ToolTipText = Selmerel.Localization.Localizable.Strings.Login;
        }
    }
}
