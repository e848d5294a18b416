/*
 * Command that fetches from the remote with progress, then refreshes only the branches control and
 * shows a success toast. It keeps the base rule and is enabled only with an open repository. Any
 * failure from the fetch or the refresh is reported as an error toast.
 */
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.QueryEditor;

internal class GitCommandFetch : GitCommandBase
{
    public GitCommandFetch()
    {
        Name = typeof(GitCommandFetch).Name;
        Descriptor = Commands.GitCommandFetch;
        var imageSource = IconManager.GetImage(Images.GitFetch, ImageMode.Normal);
        ToolbarImage = MenuImage = imageSource;
    }

    protected async override void Perform()
    {
        try
        {
            await GitController.FetchAsync();
            await _BrowsersManager.RefreshGitBranchesControl();
            
            ToastNotification.ShowSuccess(Messages.GitFetchOnSuccessMessage.Text);
        }
        catch (Exception e)
        {
            ToastNotification.ShowError(e);
        }
    }
}
