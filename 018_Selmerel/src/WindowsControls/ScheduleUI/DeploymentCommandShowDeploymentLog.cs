/*
 * A toolbar and context-menu command that opens the deployment log for the deployments selected in
 * the deployment control. It is enabled only when at least one deployment is selected and the
 * control agrees the command can run.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using System;

namespace Selmerel.WindowsControls.ScheduleUI;

public class DeploymentCommandShowDeploymentLog : DeploymentCommandBase
{
    public DeploymentCommandShowDeploymentLog()
    {
        Descriptor = Localizable.Commands.VirtualModelDeploymentListCommandShowDeploymentLog;
        ToolbarImage = IconManager.GetImage(Localizable.Images.DeploymentLog16);
    }

    public override bool PopupEnabled
    {
        get
        {
            // The property pattern fails on a null control, so `CanPerformCommand` is only called
            // on a control that exists and has at least one selected deployment.
            return DeploymentControl is {SelectedDeploymentCount: > 0} &&
                   DeploymentControl.CanPerformCommand();
        }
    }

    public override bool Enabled
    {
        get => PopupEnabled;
    }

    protected override void Perform()
    {
        try
        {
            DeploymentControl?.ShowDeploymentLog();
        }
        catch (Exception exception)
        {
            // Errors from opening the log are shown in an error box and go no further.
            InfoBoxWPF.ShowError(exception);
        }
    }
}
