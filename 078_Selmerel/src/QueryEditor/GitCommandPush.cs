/*
 * Command that pushes with progress, refreshes the Git dock windows and shows a success toast.
 * After that it lets the commit message box react to the push. If the changes browser or its
 * message box is absent, the null-conditional chain falls back to a completed task, so the await
 * does nothing.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Threading.Tasks;

namespace Selmerel.QueryEditor;

internal class GitCommandPush : GitCommandBase
{
    public GitCommandPush()
    {
        Name = typeof(GitCommandPush).Name;
        Descriptor = Commands.GitCommandPush;
        var imageSource = IconManager.GetImage(Images.GitPush, ImageMode.Normal);
        ToolbarImage = MenuImage = imageSource;
    }

    protected async override void Perform()
    {
        try
        {
            await GitController.PushAsync();
            await _BrowsersManager.RefreshGitDockWindows();

            ToastNotification.ShowSuccess(Messages.GitPushOnSuccessMessage.Text);

            await (_BrowsersManager.GetChangesBrowserControl()?.GitCommitMessageBoxControl?.InvokeAfterPush() ?? Task.CompletedTask);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
