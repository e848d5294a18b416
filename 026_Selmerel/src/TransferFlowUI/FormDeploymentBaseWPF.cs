/*
 * Shared base for the deployment dialogs. It holds the version builder, the catalog monitor and
 * the Deployment being run, which subclasses set. It also supplies helpers for a unique default
 * name, writing traces stamped with the server name, creating a trace session per deployment,
 * finding a default configuration file and opening the progress window.
 */
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.ServerManager;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class FormDeploymentBaseWPF : OKCancelDialogFormWPF
    {
        protected const string DefaultDeploymentName = "Deployment";

        protected long TraceId;
        protected DeploymentVersionBuilder _DeploymentVersionBuilder;

        protected Deployment _Deployment { get; set; }

        protected readonly CatalogArtifactMonitor _monitor = new CatalogArtifactMonitor();

        public FormDeploymentBaseWPF()
        {
            _DeploymentVersionBuilder = new DeploymentVersionBuilder();
        }

        protected void MonitorDeployment(long traceSessionId, string title, string toolTip)
        {
            ((JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog"))
                .AddTraceProcess(traceSessionId, title, toolTip);

            IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog");
        }

        protected string GetUniqueDeploymentName()
        {
            var deployments = Server.LoadDeployments();
            // The predicate accepts a proposed name only when no loaded deployment already has it,
            // so the result never clashes with an existing deployment name.
            return DefaultDeploymentName.GetUniqueName(proposed => deployments.All(item => proposed != item.Name));
        }

        protected void AddTrace(TraceItem item)
        {
            // Cloud deployments are stamped with the tenant name, and others with the machine name
            // and port. When Server is null the trace is not written.
            item.ServerName = JaldaLinContext.IsCloudDeployment
                ? TenantContext.TenantName
                : ServerNameResolver.MachineNameWithPort;

            Server?.WriteTrace(item);
        }

        protected long GetSessionId(Deployment deployment, string documentPath)
        {
            // The same localized caption with the deployment name fills both SessionName and
            // Description. The id returned by the server becomes the deployment's TraceSessionId.
            var traceSession = new TraceSession
            {
                Document = documentPath,
                SessionName = GetDescription(deployment),
                Description = GetDescription(deployment)
            };

            return Server.CreateNewTraceSession(traceSession);
        }

        protected FilePath GetDefaultConfigPath()
        {
            var sharedResources =
                JaldaLinContext.ProjectController.FindFilesForExtension($".{FileType.ConfigurationJson}");
            // Takes the first matching project file. When the lookup gives null or no files,
            // default(FilePath) comes back.
            var resourcePath = sharedResources?.Select(s => s.Path)
                .FirstOrDefault();

            return resourcePath != null ? new FilePath(resourcePath) : default(FilePath);
        }

        private static string GetDescription(Deployment deployment)
        {
            return string.Format(Localization.Localizable.Messages.DeploymentTraceCaption.Text, deployment.Name);
        }
    }
}
