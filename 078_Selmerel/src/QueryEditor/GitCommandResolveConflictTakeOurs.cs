/*
 * Resolves a file's merge conflict by taking our side, then refreshes the changes view on success
 * and on failure, where an error toast follows.
 */
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandResolveConflictTakeOurs : GitCommandResolveConflict
{
    public GitCommandResolveConflictTakeOurs(string filePath)
        : base(filePath)
    {
        Name = "GitCommandResolveConflictTakeOurs";

        // The destination image marks the ours side, matching the icon the preview command uses
        // for Ours.
        var icon = GetImage(Localizable.Images.GitDestination);

        ToolbarImage = icon;
        MenuImage = icon;
        Descriptor = Localizable.Commands.GitCommandResolveConflictTakeOurs;
    }

    protected override async void Perform()
    {
        try
        {
            GitController.ResolveFileMergeConflict(FilePath, GitMergeOption.Ours);

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            await _BrowsersManager.RefreshGitChangesControl();
            ToastNotification.ShowError(exc);
        }
    }
}
