/*
 * Opens a command prompt in the repository's working directory. With no try block here, any
 * exception from either call passes out of Perform to its caller.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandOpenInCommandPrompt : GitCommandBase
{
    public GitCommandOpenInCommandPrompt()
    {
        Name = "GitCommandOpenInCommandPrompt";

        Descriptor = Localizable.Commands.GitCommandOpenInCommandPrompt;
        var icon = IconManager.GetImage(Localizable.Images.GitCmd, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override void Perform()
    {
        var repoPath = GitController.GetWorkingDirectory();

        IdeManager.Instance.OpenFolderInCommandPrompt(repoPath);
    }
}
