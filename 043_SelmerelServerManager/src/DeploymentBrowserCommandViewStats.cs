/*
 * Command that opens the API report for the selected REST operation node. It is enabled only when
 * the base command allows it and the browser can show a report, and its popup entry follows the
 * same rule.
 */
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DeploymentBrowserCommandViewStats : DeploymentBrowserCommandBase
    {
        public override bool Enabled => base.Enabled && DeploymentBrowser.CanShowReport();

        public override bool PopupEnabled => Enabled;

        public DeploymentBrowserCommandViewStats(DeploymentBrowserControl deploymentBrowser) : base(deploymentBrowser)
        {
            Descriptor = Localization.Localizable.Commands.DeploymentCommandViewStats;
        }

        protected override void Perform()
        {
            try
            {
                DeploymentBrowser.ShowReport();
            }
            catch (System.Exception ex)
            {
                // Any failure while opening the report goes to an error box and is not passed to
                // the caller.
                InfoBox.ShowError(ex);
            }
        }
    }
}
