/*
 * Stages a given set of files on a worker thread, then refreshes the changes view. Enabled comes
 * from the base class only, so an empty set is still offered.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandStage : GitCommandBase
{
    private readonly IEnumerable<string> FilePaths;

    public GitCommandStage(IEnumerable<string> filePaths)
    {
        Name = "GitCommandStage";

        Descriptor = Localizable.Commands.GitCommandStage;
        var icon = IconManager.GetImage(Localizable.Images.GitRootStaged, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
        FilePaths = filePaths;
    }

    protected override async void Perform()
    {
        try
        {
            // Task.Run keeps the staging work off the calling thread. The refresh starts only
            // after staging completes, and staging exceptions reach the catch through the await.
            await Task.Run(() => GitController.Stage(FilePaths));

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
