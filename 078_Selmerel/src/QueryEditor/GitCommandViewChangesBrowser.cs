/*
 * Brings up the Git changes dock window by its key. Enabled is always true, overriding the base
 * checks, and a failure to activate the window appears as an error toast.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandViewChangesBrowser : GitCommandBase
{
    public GitCommandViewChangesBrowser()
    {
        Name = "GitCommandViewChangesBrowser";

        Descriptor = Localizable.Commands.GitCommandViewChangesBrowser;
        var icon = IconManager.GetImage(Localizable.Images.GitChanges, ImageMode.DrawingImage);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
        try
        {
            IdeManager.Instance.ActivateDockableWindow("GitChangesBrowser", true);
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }
}
