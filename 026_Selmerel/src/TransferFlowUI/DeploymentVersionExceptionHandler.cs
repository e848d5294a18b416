/*
 * Shows a deployment-version error to the user. A message exactly equal to the localized
 * invalid-object text gets the repository-unavailable error box; any other message is shown as
 * given.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class DeploymentVersionExceptionHandler
    {
        public static void HandleException(string exceptionMsg)
        {
            if (exceptionMsg == Strings.InvalidObjectNameDeploymentVersion)
            {
                InfoBoxWPF.ShowError(Messages.RespositoryEitherNotAvailableOrNotUpgraded.Text);
                return;
            }

            InfoBoxWPF.Show(exceptionMsg);
        }
    }
}
