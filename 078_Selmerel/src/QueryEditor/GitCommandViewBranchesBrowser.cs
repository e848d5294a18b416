/*
 * Always-enabled command that activates the dockable window registered as "GitBranchesBrowser" and
 * shows any exception as an error toast.
 */
using System;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.QueryEditor
{
    internal class GitCommandViewBranchesBrowser : GitCommandBase
    {
        public GitCommandViewBranchesBrowser()
        {
            Name = nameof(GitCommandViewBranchesBrowser);
            Descriptor = Localizable.Commands.GitCommandViewBranchesBrowser;
            var image = IconManager.GetImage(Localizable.Images.GitBranches);
            MenuImage = ToolbarImage = image;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            try
            {
                // The window is found by this key, so it must match the name the dockable window
                // was registered under.
                IdeManager.Instance.ActivateDockableWindow("GitBranchesBrowser", true);
            }
            catch (Exception e)
            {
                ToastNotification.ShowError(e);
            }
        }

    }
}
