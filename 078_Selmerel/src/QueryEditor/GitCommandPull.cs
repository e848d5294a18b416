/*
 * Command that pulls with progress, refreshes the Git dock windows and shows a success toast. On
 * failure it still refreshes before showing the error. A pull with conflicts throws after the
 * provider has already merged, so the views would otherwise show the state from before the pull.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.QueryEditor;

internal class GitCommandPull : GitCommandBase
{
    public GitCommandPull()
    {
        Name = typeof(GitCommandPull).Name;
        Descriptor = Commands.GitCommandPull;
        var imageSource = IconManager.GetImage(Images.GitPull, ImageMode.Normal);
        ToolbarImage = MenuImage = imageSource;
    }

    protected async override void Perform()
    {
        try
        {
            await GitController.PullAsync();
            await _BrowsersManager.RefreshGitDockWindows();
            
            ToastNotification.ShowSuccess(Messages.GitPullOnSuccessMessage.Text);
        }
        catch (Exception ex)
        {
            await _BrowsersManager.RefreshGitDockWindows();
            ToastNotification.ShowError(ex);
        }
    }
}
