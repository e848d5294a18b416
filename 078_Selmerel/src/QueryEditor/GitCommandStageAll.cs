/*
 * Stages every pending change on a worker thread and refreshes the changes view. The command is
 * offered only while the repository has something to stage.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandStageAll : GitCommandBase
{
    public GitCommandStageAll()
    {
        Name = "GitCommandStageAll";

        Descriptor = Localizable.Commands.GitCommandStageAll;
        var icon = IconManager.GetImage(Localizable.Images.GitRootStaged, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    /// <summary>
    /// Each read queries the repository status, so the result follows the working tree at that
    /// moment.
    /// </summary>
    public override bool Enabled => base.Enabled && HasFilesToStage();

    private bool HasFilesToStage()
    {
        var status = GitController.GetRepositoryStatus();

        // True when any file is listed as added, modified or removed.
        return status.AddedFiles.Any() || status.ModifiedFiles.Any() || status.RemovedFiles.Any();
    }

    protected override async void Perform()
    {
        try
        {
            await Task.Run(() => GitController.Stage());

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
