/*
 * Shared helpers for the deployment classes. They talk to whichever transfer server is current at
 * call time, and every access goes through the Server property. The helpers create deployment
 * records and trace sessions, open the progress-and-log tab for a session, propose unused
 * deployment names and write trace items tagged with a server name. TraceId is filled by
 * SetupTraceSession. The string AddTrace overload attaches that id to each item, while the
 * TraceItem overload keeps whatever session id the caller set.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.UserInterface;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer.Server;
using Path = System.IO.Path;

namespace Selmerel.TransferFlowUI
{
    public class DeploymentBase : DisposableBase
    {
        #region Declarations
        protected Deployment DeploymentInfo;
        private const string DeploymentName = "Deployment";
        protected long TraceId;
        /// <summary>
        /// Evaluated on each access, so a change of current server between calls affects later
        /// traces and uploads.
        /// </summary>
        protected static ITransferServerProxy Server => JaldaLinContext.Client.Servers.Current;
        #endregion

        #region SetDeploymentInitialInfo

        /// <summary>
        /// The name comes from the file name without its extension, e.g. "configs/Prod.cfg" gives
        /// "Prod". Both timestamps use local time, and the record starts active.
        /// </summary>
        public Deployment SetDeploymentInitialInfo(string deploymentName)
        {
            Deployment deployment = new Deployment
            {
                Name = Path.GetFileNameWithoutExtension(deploymentName),
                CurrentServerUriResolved = JaldaLinContext.Client.Servers.Current.ServerUri,
                CreatedBy = JaldaLinContext.UserContext.Name,
                UpdatedBy = JaldaLinContext.UserContext.Name,
                CreateDtTm = DateTime.Now,
                UpdateDtTm = DateTime.Now,
                IsActive = true
            };
            return deployment;
        }
        #endregion

        protected long GetSessionId(Deployment deployment, string documentPath)
        {
            TraceSession traceSession = new TraceSession()
            {
                Document = documentPath,
                SessionName = GetDescription(deployment),
                Description = GetDescription(deployment)
            };
            // Returns the session id the server assigns. The session name and description share
            // the same formatted caption.
            return Server.CreateNewTraceSession(traceSession);
        }

        private static string GetDescription(Deployment deployment)
        {
            return string.Format(Messages.DeploymentTraceCaption.Text, deployment.Name);
        }

        /// <summary>
        /// The cast fails if the "TransferProgressAndLog" window does not hold a
        /// JobMonitoringTabControl. The window is activated after the process is added.
        /// </summary>
        protected void MonitorDeployment(long traceSessionId, string title, string toolTip)
        {
            {
                ((JobMonitoringTabControl)IdeManager.Instance.GetDockableWindowInnerControl("TransferProgressAndLog"))
                    .AddTraceProcess(traceSessionId, title, toolTip);

                IdeManager.Instance.ActivateDockableWindow("TransferProgressAndLog", false);
            }
        }

        protected string GetUniqueDeploymentName()
        {
            Deployment[] deployments = JaldaLinContext.Client.Servers.Current.LoadDeployments();
            // A proposed name is accepted only if no deployment on the current server has exactly
            // that name; the comparison is ordinal and case-sensitive.
            return DeploymentName.GetUniqueName(proposed => deployments.All(item => proposed != item.Name));
        }

        protected void SetupTraceSession()
        {
            SetSessionID();
            // The tab title is "<id> - Group Api flow Deployment", for example "42 - Group Api
            // flow Deployment".
            MonitorDeployment(TraceId, $"{TraceId} - Group Api flow Deployment", "");
        }

        private void SetSessionID()
        {
            TraceSession traceSession = new TraceSession();
            TraceId = Server.CreateNewTraceSession(traceSession);
        }
        public void AddTrace(string message, TraceSeverity severity = TraceSeverity.Info)
        {
            string serverName = GetServerName();
            var traceItem = new TraceItem(message, severity)
            {
                TraceSessionId = TraceId,
                ServerName = serverName
            };
            Server.WriteTrace(traceItem);
        }

        protected void AddTrace(TraceItem item)
        {
            item.ServerName = GetServerName();
            Server?.WriteTrace(item);
        }

        private string GetServerName()
        {
            // On-premise traces carry the local machine name with its port. In the cloud they
            // carry the current server's name, which is null if any link in that chain is null.
            return !JaldaLinContext.IsCloudDeployment ?
                   ServerNameResolver.MachineNameWithPort :
                   JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName;
        }

    }
}
