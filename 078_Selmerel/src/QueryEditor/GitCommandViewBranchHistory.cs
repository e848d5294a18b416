/*
 * Opens a history document window for a branch, defaulting to the current branch, and loads its
 * view. Errors from resolving the branch, opening the window or loading appear as a toast.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.QueryEditor.Git;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandViewBranchHistory : GitBranchCommandBase
{
    private readonly string _BranchName;

    public GitCommandViewBranchHistory(string? branchName = null)
    {
        Name = "GitCommandViewBranchHistory";

        Descriptor = Localizable.Commands.GitCommandViewBranchHistory;
        var icon = IconManager.GetImage(Localizable.Images.GitBranchHistory, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
        _BranchName = branchName!;
    }

    protected override async void Perform()
    {
        try
        {
            // A command built with no name resolves the current branch at run time, not at
            // construction.
            var branchName = _BranchName ?? GitController.GetCurrentBranch();

            // Example: branch "feature-x" gives a title built from "feature_x".
            var windowTitle = string.Format(
                Localizable.Controls.GitBranchHistory_WindowTitleP0,
                branchName.Replace("-", "_")
            );

            var docWindow =
                DocumentWindowsHelper.OpenWithType(typeof(DocumentWindowGitHistoryWPF), windowTitle)
                as DocumentWindowGitHistoryWPF;

            // A null result, or a window of another type, ends the command quietly.
            if (docWindow is null)
            {
                return;
            }

            // The unmodified name is set here; only the title uses the replaced form.
            docWindow.BranchName = branchName;

            // Awaited so that a loading failure reaches the catch and shows as a toast.
            await docWindow.RefreshView(50);
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
