/*
 * Unstages a given set of files on a worker thread and refreshes the changes view. The command is
 * offered only while at least one of those files is staged.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandUnstage : GitCommandBase
{
    private readonly IEnumerable<string> FilePaths;

    public GitCommandUnstage(IEnumerable<string> filePaths)
    {
        Name = "GitCommandUnstage";

        Descriptor = Localizable.Commands.GitCommandUnstage;
        var icon = IconManager.GetImage(Localizable.Images.GitRootUnstaged, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
        FilePaths = filePaths;
    }

    /// <summary>
    /// Re-evaluated on every read, each time with a fresh repository status query.
    /// </summary>
    public override bool Enabled => base.Enabled && IsFileStaged();

    private bool IsFileStaged()
    {
        // Paths match by exact string equality. Example: the set {a.sql} against added a.sql and
        // b.sql gives true; against b.sql alone it gives false.
        return GitController.GetRepositoryStatus()
            .AddedFiles.Where(staged => FilePaths.Contains(staged.FilePath)).Any();
    }

    protected override async void Perform()
    {
        try
        {
            await Task.Run(() => GitController.Unstage(FilePaths));

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
