/*
 * Resolves a file's merge conflict with GitMergeOption.Nothing, labelled and iconed for excluding
 * their side. It then refreshes the changes view whether or not the call succeeds.
 */
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandResolveConflictExcludeTheirs : GitCommandResolveConflict
{
    public GitCommandResolveConflictExcludeTheirs(string filePath)
        : base(filePath)
    {
        Name = "GitCommandResolveConflictExcludeTheirs";

        var icon = GetImage(Localizable.Images.GitSource);

        ToolbarImage = icon;
        MenuImage = icon;
        Descriptor = Localizable.Commands.GitCommandResolveConflictExcludeFromTheirs;
    }

    protected override async void Perform()
    {
        try
        {
            GitController.ResolveFileMergeConflict(FilePath, GitMergeOption.Nothing);

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            // Refreshing in the catch too keeps the changes view matching the repository after a
            // failed resolve.
            await _BrowsersManager.RefreshGitChangesControl();
            ToastNotification.ShowError(exc);
        }
    }
}
