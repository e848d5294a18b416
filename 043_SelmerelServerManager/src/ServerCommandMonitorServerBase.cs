/*
 * Abstract command that opens the job list document window for the selected cluster asynchronously
 * and sends exceptions to HandleServerException. Subclasses can override SelectedCluster and
 * Enabled to choose where the cluster comes from.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public abstract class ServerCommandMonitorServerBase : ServerExplorerCommandClusterCommandBase
    {
        protected ServerCommandMonitorServerBase()
        {
            Name = "MonitorServer";
            Descriptor = Localizable.Commands.ServerCommandMonitorServerBase;
            // The icon comes from the inherited GetImage helper rather than IconManager.
            ToolbarImage = MenuImage = GetImage(Localizable.Images.ClusterJobs);
            IsAsync = true;
        }

        protected override async System.Threading.Tasks.Task PerformAsync()
        {
            try
            {
                await OpenClusterDocument(typeof(DocumentWindowJobListWPF));
            }
            catch (Exception ex)
            {
                HandleServerException(ex);
            }
        }
    }
}
