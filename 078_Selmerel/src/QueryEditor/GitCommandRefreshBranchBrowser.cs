/*
 * Reloads the Git branches view on demand and reports any failure as an error toast. Enabled is
 * left to the base class, and nothing else in the IDE is refreshed.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandRefreshBranchBrowser : GitBranchCommandBase
{
    public GitCommandRefreshBranchBrowser()
    {
        Name = "GitCommandRefreshBranchBrowser";

        Descriptor = Localizable.Commands.GitCommandRefreshBranchesBrowser;
        var icon = IconManager.GetImage(Localizable.Images.Refresh16, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override async void Perform()
    {
        try
        {
            await _BrowsersManager.RefreshGitBranchesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
