/*
 * A toolbar label that shows 'User: name' for a logged-in RevenueStudio user. It hands the toolbar
 * an inner command through IToolBarButton, and each read of that command's Visible rewrites the
 * label text. The label is emptied whenever the conditions fail.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandUserInfo : ToolBarLabelCommand, IToolBarButton
    {
        private readonly UserInfoCommand _userInfoCommand;

        public ServerExplorerCommandUserInfo() : 
            base(Localizable.Strings.UserInfo, Localizable.Strings.UserInfo, Localizable.Strings.UserAdmin, -1)
        {
            _userInfoCommand = new UserInfoCommand(this);
        }

        Core.ICommand IToolBarButton.Command
        {
            get => _userInfoCommand;
            // The command is fixed at construction; replacing it throws NotSupportedException.
            set => throw new System.NotSupportedException();
        }

        /// <summary>
        /// Checked and enabled updates are ignored for this label.
        /// </summary>
        void IToolBarButton.SetChecked()
        {
           
        }

        void IToolBarButton.SetEnabled()
        {
            
        }

        private class UserInfoCommand : ServerCommandBase
        {
            private readonly ToolBarLabelCommand _toolBarLabelCommand;
            public UserInfoCommand(ToolBarLabelCommand toolBarLabel)
            {
                _toolBarLabelCommand = toolBarLabel;
                UpdateLabel();
            }

            public override bool Visible
            {
                get
                {
                    // Rewriting the text here keeps the label in step with login changes every
                    // time Visible is read.
                    UpdateLabel();
                    return IsApplicable;
                }
            }

            private bool IsApplicable =>  JaldaLinContext.ProductType == ProductType.RevenueStudio && 
                                         JaldaLinContext.IsUserLoggedIn && 
                                         !string.IsNullOrEmpty((JaldaLinContext.Client.UserContext?.Name));

            private void UpdateLabel()
            {
                if (IsApplicable)
                {
                    _toolBarLabelCommand.Text = $"{Localizable.Strings.User}: {JaldaLinContext.Client.UserContext.Name}";
                }
                else
                {
                    _toolBarLabelCommand.Text = string.Empty;
                }
            }

            /// <summary>
            /// Perform does nothing; the inner command exists only to drive the label.
            /// </summary>
            protected override void Perform() { }
        }
    }
}
