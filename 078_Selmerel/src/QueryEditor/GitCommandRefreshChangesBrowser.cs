/*
 * Reloads the Git changes view on demand and reports any failure as an error toast. Enabled is
 * left to the base class, and no other Git view is refreshed.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandRefreshChangesBrowser : GitBranchCommandBase
{
    public GitCommandRefreshChangesBrowser()
    {
        Name = "GitCommandRefreshChangesBrowser";

        Descriptor = Localizable.Commands.GitCommandRefreshChangesBrowser;
        var icon = IconManager.GetImage(Localizable.Images.Refresh16, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override async void Perform()
    {
        try
        {
            await _BrowsersManager.RefreshGitChangesControl();
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
