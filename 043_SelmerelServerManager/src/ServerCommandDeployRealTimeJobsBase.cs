/*
 * Base for commands that open the real-time jobs document window for the selected cluster
 * asynchronously, with failures passed to HandleServerException.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Sdk;


namespace Selmerel.ServerManager
{
    public abstract class ServerCommandDeployRealTimeJobsBase : ServerExplorerCommandClusterCommandBase
    {
        protected ServerCommandDeployRealTimeJobsBase()
        {
            Name = "ServerCommandDeployRealTimeJobsForServerExplorer";
            Descriptor = Localizable.Commands.ServerCommandDeployRealTimeJobsBase;
            IsAsync = true;
        }

        /// <summary>
        /// Property pattern: true only when a server is selected, it is listening, and its
        /// connection status is Connected. A null server or null connection makes it false.
        /// </summary>
        public override bool Enabled => SelectedServer is
        {
            IsServerListening: true,
            Connection.Status: ServerConnectionStatus.Connected
        };

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                await OpenClusterDocument(typeof(DocumentWindowRealTimeWPF));
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
