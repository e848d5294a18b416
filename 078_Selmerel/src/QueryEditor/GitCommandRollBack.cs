/*
 * Undoes changes to a given set of files after a confirmation, then refreshes the changes view.
 * Errors appear as a toast and skip the refresh.
 */
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandRollBack : GitCommandBase
{
    private readonly IEnumerable<string> FilePaths;

    public GitCommandRollBack(IEnumerable<string> filePaths)
    {
        FilePaths = filePaths;

        Name = "GitCommandRollBack";

        Descriptor = Localizable.Commands.GitCommandRollback;
        var icon = IconManager.GetImage(Localizable.Images.GitRollback, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    /// <summary>
    /// Disabled when the set is empty; the sequence is enumerated again on each read.
    /// </summary>
    public override bool Enabled => base.Enabled && FilePaths.Any();

    protected override async void Perform()
    {
        try
        {
            if (InfoBoxWPF.ShowYesNo(Localizable.Messages.GitRollbackChangesConfirmationMessage.Text)
                != MessageBoxResult.Yes)
                return;


            // Runs synchronously on the calling thread and shows no success toast.
            GitController.UndoChanges(FilePaths);

            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
