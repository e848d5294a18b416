/*
 * A toolbar and context-menu command that asks the deployment control to reload its deployment
 * list. The command is disabled while the server is down, while no control is attached, or while a
 * deployment or refresh is already running.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls.ScheduleUI;

public class DeploymentCommandRefreshDeploymentList : DeploymentCommandBase
{
    public DeploymentCommandRefreshDeploymentList()
    {
        Descriptor = Localizable.Commands.VirtualModelDeploymentListCommandRefresh;
        ToolbarImage = IconManager.GetImage(Localizable.Images.Refresh16);
    }

    public override bool PopupEnabled
    {
        get
        {
            // Blocking the command during a deploy or a refresh keeps a second reload from being
            // started while the list is still being rebuilt or changed.
            if (IsServerDown() || DeploymentControl == null || DeploymentControl.IsDeploying || DeploymentControl.IsRefreshing)
            {
                return false;
            }

            return true;
        }
    }

    public override bool Enabled
    {
        // The toolbar state copies the context-menu state, so both entry points are enabled and
        // disabled together.
        get => PopupEnabled;
    }

    protected override void Perform()
    {
        try
        {
            DeploymentControl?.RefreshItemAsync();
        }
        catch (Exception exception)
        {
            // Any exception thrown while starting the refresh is shown to the user in an error box
            // and is not passed on to the caller.
            InfoBoxWPF.ShowError(exception);
        }
    }
}
