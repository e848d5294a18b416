/*
 * Opens the repository's working directory in the file explorer through the IDE manager. Errors
 * are not caught here and pass out of Perform to its caller.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandOpenInFileExplorer : GitCommandBase
{
    public GitCommandOpenInFileExplorer()
    {
        Name = "GitCommandOpenInFileExplorer";

        Descriptor = Localizable.Commands.GitCommandOpenInFileExplorer;
        var icon = IconManager.GetImage(Localizable.Images.OpenFolder16, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override void Perform()
    {
        var repoPath = GitController.GetWorkingDirectory();

        IdeManager.Instance.OpenFolderInExplorer(repoPath, isDirectory: false);
    }
}
