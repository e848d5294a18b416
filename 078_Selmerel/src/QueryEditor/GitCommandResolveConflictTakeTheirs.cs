/*
 * Resolves a file's merge conflict by taking their side, then refreshes the changes view on
 * success and on failure, where an error toast follows.
 */
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandResolveConflictTakeTheirs : GitCommandResolveConflict
{
    public GitCommandResolveConflictTakeTheirs(string filePath)
        : base(filePath)
    {
        Name = "GitCommandResolveConflictTakeTheirs";

        // The source image marks the theirs side, matching the icon the preview command uses for
        // Theirs.
        var icon = GetImage(Localizable.Images.GitSource);
        ToolbarImage = icon;
        MenuImage = icon;
        Descriptor = Localizable.Commands.GitCommandResolveConflictTakeTheirs;
    }

    protected override async void Perform()
    {
        try
        {
            GitController.ResolveFileMergeConflict(FilePath, GitMergeOption.Theirs);

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            await _BrowsersManager.RefreshGitChangesControl();
            ToastNotification.ShowError(exc);
        }
    }
}
