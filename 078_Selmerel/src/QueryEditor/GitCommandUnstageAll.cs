/*
 * Unstages everything on a worker thread and refreshes the changes view. It is enabled only while
 * the repository status, queried on every read of Enabled, lists at least one added file.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandUnstageAll : GitCommandBase
{
    public GitCommandUnstageAll()
    {
        Name = "GitCommandUnstageAll";

        Descriptor = Localizable.Commands.GitCommandUnstageAll;
        var icon = IconManager.GetImage(Localizable.Images.GitRootUnstaged, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => base.Enabled && GitController.GetRepositoryStatus().AddedFiles.Any();

    protected override async void Perform()
    {
        try
        {
            await Task.Run(() => GitController.Unstage());

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
