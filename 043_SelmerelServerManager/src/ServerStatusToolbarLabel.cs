/*
 * A toolbar label that shows the logged-in user's name with a login icon. Its inner command holds
 * the label and rewrites the label's text and image when it is built and on every read of Visible,
 * so the label follows login state whenever visibility is polled. The label is visible only while
 * a user is logged in. The IToolBarButton members are empty, so calls to them change nothing.
 */
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces;

namespace Selmerel.ServerManager
{
    public class ServerStatusToolbarLabel : ToolBarLabelCommand, IToolBarButton
    {
        private readonly ServerStatusCommand _serverStatusCommand;

        public ServerStatusToolbarLabel(string category, string name, string text, int imageIndex) : base(category, name, text, imageIndex)
        {
            // The inner command's constructor sets the label at once, so the text passed to the
            // base constructor is replaced by the user name or an empty string, and the image by
            // the login icon.
            Command = _serverStatusCommand = new ServerStatusCommand(this);
        }

        public ServerStatusToolbarLabel() : base("", "", "", -1)
        {
            Command = _serverStatusCommand = new ServerStatusCommand(this);
        }

        void IToolBarButton.SetChecked()
        {
        }

        void IToolBarButton.SetEnabled()
        {
        }

        private class ServerStatusCommand : ServerCommandBase
        {
            private readonly ToolBarLabelCommand _toolBarLabelCommand;

            public ServerStatusCommand(ToolBarLabelCommand toolBarLabel)
            {
                _toolBarLabelCommand = toolBarLabel;
                UpdateLabel();
            }

            public override bool Visible
            {
                get
                {
                    // Visible also acts as a refresh hook: each read updates the label before it
                    // returns the login state.
                    UpdateLabel();
                    return JaldaLinContext.IsUserLoggedIn;
                }
            }

            private bool IsApplicable => JaldaLinContext.IsUserLoggedIn;

            private void UpdateLabel()
            {
                if (IsApplicable)
                {
                    _toolBarLabelCommand.Text = JaldaLinContext.Client.UserContext.Name;
                    _toolBarLabelCommand.Image = IconManager.GetImage(Localizable.Images.Login);
                }
                else
                {
                    // When logged out, the text is cleared but the same login image is kept.
                    _toolBarLabelCommand.Text = "";
                    _toolBarLabelCommand.Image = IconManager.GetImage(Localizable.Images.Login);
                }
            }

            protected override void Perform() { }
        }
    }
}
