/*
 * Generates plot flows on the current server from a dataflow document and deploys them as
 * artifacts. Deploy first creates the deployment record and its trace session. It then sends the
 * serialized flow with the chosen plot action names to the server. Each returned plot document is
 * saved to a temporary project file, deployed, and removed again. Any failure becomes an error
 * trace tied to the deployment's session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
    public class PlotDeploymentManager : DeploymentBase
    {
        /// <summary>
        /// Set by SetDeploymentInfo. GetConfigurations and DeployPlots read it, so Deploy must call
        /// SetDeploymentInfo first.
        /// </summary>
        private Deployment Deployment;

        /// <summary>
        /// An empty value means every deployable plot action in the flow is deployed; a name limits
        /// deployment to that one action.
        /// </summary>
        public string PlotAction { get; set; } = string.Empty;

        public PlotDeploymentManager(DataflowDocument flowToDeploy)
        {
            FlowToDeploy = flowToDeploy;
        }

        public DataflowDocument FlowToDeploy { get; }

        public void Deploy()
        {
            try
            {
                // This order is required: the plot request and artifact deployment both use the
                // Deployment created here.
                SetDeploymentInfo();
                GeneratePlot();
            }
            catch (Exception ex)
            {
                var msg = string.Format(Localizable.Messages.DeploymentError.Text, ex.Message);
                AddTrace(new TraceItem()
                {
                    Message = msg,
                    ErrorInfo = new ErrorInfo(ex),
                    Severity = TraceSeverity.Error,
                    TraceSessionId = Deployment != null ? Deployment.TraceSessionId : default
                });
            }
        }

        private void GeneratePlot()
        {
            var request = GetConfigurations();
            // Blocks on the asynchronous server call with .Result, so this runs synchronously on
            // the calling thread.
            var response = JaldaLinContext.Client.Servers.CurrentAsync.GeneratePlotFlow(request).Result;

            if (response.IsSuccess)
            {
                DeployPlots(response.Plots);
            }
            else
            {
                // A failed response is turned into an exception so that Deploy records it as an
                // error trace.
                throw new Exception(response.Error);
            }

        }

        private void DeployPlots(IEnumerable<string> plots)
        {
            // An empty or null plot list ends quietly, with nothing saved or deployed.
            if (plots == null || !plots.Any())
                return;

            var plotPaths = new List<string>();
            try
            {
                plots.ForEach(plot =>
                {
                    // Each plot arrives as XML text and is deserialized into a dataflow document
                    // before saving.
                    var plotDoc = (RDataflowDocument)plot.XmlToClassObject(typeof(RDataflowDocument));
                    var plotPath = JaldaLinContext.Client.ProjectController.GetUniqueFilePathInProject(FileType.DataflowXml);
                    plotDoc.Save(plotPath, null);
                    plotPaths.Add(plotPath);
                });
                // All saved plots are deployed together in one call.
                new DeploymentOrchestrator().DeployArtifact(Deployment, plotPaths.ToArray(), false, false);
            }
            finally
            {
                // Runs on success and on failure, removing only the files that were saved before
                // any error.
                JaldaLinContext.Client.ProjectController.RemoveFromProject(plotPaths);
            }
        }

        private PlotGenerationConfiguration GetConfigurations()
        {
            return new PlotGenerationConfiguration
            {
                DocumentXml = FlowToDeploy.Serialize(),
                DeploymentInfo = Deployment,
                PlotActionNames = GetPlotActions(),
                FlowPathOnLocal = FlowToDeploy.Name,
            };
        }

        private IEnumerable<string> GetPlotActions()
        {
            var actionsToDeploy = new List<string>();

            // An explicit action name takes precedence, and the flow's actions are not scanned.
            if (!string.IsNullOrEmpty(this.PlotAction) )
            {
                actionsToDeploy.Add(this.PlotAction);
                return actionsToDeploy;
            }

            FlowToDeploy.Actions.Where(IsDeployablePlot).ForEach(action => actionsToDeploy.Add(action.Name));

            return actionsToDeploy;
        }

        private bool IsDeployablePlot(FlowDocumentItemAction action)
        {
            // Visualization-template actions and metric actions both count as plots.
            return action.TemplateType == FlowActionTemplateType.Visualization ||
                   action.ItemData is DataflowItemDataMetricBase;
        }

        private void SetDeploymentInfo()
        {
            Deployment = SetDeploymentInitialInfo(GetUniqueDeploymentName());
            Deployment.TraceSessionId = GetSessionId(Deployment, FlowToDeploy.Name);
            // Starts monitoring the new trace session under a label built from the session id and
            // deployment name.
            MonitorDeployment(Deployment.TraceSessionId, $"{Deployment.TraceSessionId} - Deploying {Deployment.Name}", "");
        }
    }
}
