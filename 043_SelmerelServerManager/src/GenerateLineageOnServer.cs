/*
 * A server explorer command that asks the selected server to generate lineage from its deployments
 * and reports success in a message box. A ServerException is shown as an error instead of being
 * rethrown.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class GenerateLineageOnServer : ServerExplorerCommandBase
    {
        public GenerateLineageOnServer()
        {
            Name = "Lineage From Deployments On Server";
            Descriptor = Localizable.Commands.ServerExplorerCommandGenerateLineage;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Lineage16);
        }

        public override bool PopupEnabled
        {
            // The check runs in order: the command must be enabled with a server selected. A
            // server that is not in-process must also be listening and not stopped. Finally, the
            // connection must be Connected.
            get
            {
                if (!Enabled || SelectedServer == null)
                    return false;

                if (SelectedServer.Connection.Host != ServerConstants.InprocServerName)
                {
                    if (!SelectedServer.IsServerListening || SelectedServer.Status == ServerMonitoringStatus.Stopped)
                        return false;
                }

                return SelectedServer.Connection.Status == ServerConnectionStatus.Connected;
            }
        }

        public override bool Enabled => false;

        protected override void Perform()
        {
            try
            {
                Server.GenerateLineageOnServer();
                InfoBoxWPF.ShowMessage(Localizable.Messages.LineageImpactGeneratedSuccessfuly.Text);
            }
            catch (ServerException ex)
            {
                // Only ServerException is caught here; any other exception propagates to the
                // caller.
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
