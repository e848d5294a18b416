/*
 * Deletes a given set of new files after a confirmation and refreshes only the Git changes view;
 * errors surface as a toast.
 */
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandDeleteNewFiles : GitCommandBase
{
    private readonly IEnumerable<string> FilePaths;

    public GitCommandDeleteNewFiles(IEnumerable<string> filePaths)
    {
        Name = "GitCommandDeleteNewFiles";

        Descriptor = Localizable.Commands.GitCommandDeleteNewFiles;
        var icon = IconManager.GetImage(Localizable.Images.GitDelete, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
        FilePaths = filePaths;
    }

    /// <summary>
    /// Disabled for an empty path set; the sequence is enumerated again on every read of Enabled.
    /// </summary>
    public override bool Enabled => base.Enabled && FilePaths.Any();

    protected override async void Perform()
    {
        try
        {
            if (InfoBoxWPF.ShowYesNo(Localizable.Messages.GitDeleteFilesConfirmationMessage.Text)
                != MessageBoxResult.Yes)
                return;

            // Runs on the calling thread, and no success toast follows.
            GitController.DeleteFiles(FilePaths);

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
