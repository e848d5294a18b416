/*
 * Terminates the local process that hosts the selected test server by matching its port against
 * the listed service processes. The command is enabled only when a test server is selected and
 * listening.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class ServerExplorerCommandKillTestServer : ServerExplorerCommandTestBase
    {
        public ServerExplorerCommandKillTestServer()
        {
            Name = "KillTestServer";
            Descriptor = Localizable.Commands.ServerExplorerCommandKillTestServer;
        }

        /// <summary>
        /// Enabled mirrors this, so the toolbar and the context menu share the same rule.
        /// </summary>
        public override bool PopupEnabled => base.PopupEnabled && IsTestServerSelected && SelectedServer.IsServerListening;

        public override bool Enabled => PopupEnabled;

        protected override void Perform()
        {
            try
            {
                // The first process whose port equals the selected server's port is chosen, and a
                // missing match becomes a TransferException.
                var procInfo = GetServiceProcesses().FirstOrDefault(procInfo => procInfo.Port == SelectedServerPortNumber);

                if (procInfo == null)
                    throw new TransferException(Localizable.Messages.CouldNotFindSelectedServer.Text);

                // The PID is narrowed to int because GetProcessById takes an int. Errors from the
                // lookup or from the kill are shown in an error box.
                Process.GetProcessById((int)procInfo.PID).Kill();
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
