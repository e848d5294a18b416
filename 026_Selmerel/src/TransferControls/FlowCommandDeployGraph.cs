/*
 * A command that deploys the visualizations and metrics of the selected dataflow. It is enabled
 * only when the document has at least one visualization action or metric item. Perform runs three
 * validations on the calling thread, then starts the deployment on a background task. A validation
 * failure is reported by showing the exception's message.
 */
using System;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using DataTransfer = Selmerel.Transfer;
using DataflowTransfer = Selmerel.Transfer.Dataflow;
using System.Linq;
using Selmerel.TransferFlowUI;
using System.Threading.Tasks;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class FlowCommandDeployGraph : DataflowCommandBase
    {
        public FlowCommandDeployGraph()
        {
            Descriptor = Localizable.Commands.DeployAllGraph;
            var image = IconManager.GetImage(Localizable.Images.Deploy);
            ImageSource smallBitmap = image;
            ToolbarImage = smallBitmap;
            MenuImage = image;
        }

        /// <summary>
        /// Returns if Command is Enabled or Not
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled && CanDeploy();
            }
        }

        private bool CanDeploy()
        {
            // This calls GetDocument, which also sets the instance name, so even checking Enabled
            // renames the instance.
            DataflowTransfer.DataflowDocument flowDocument = GetDocument() as DataflowTransfer.DataflowDocument;
            if (flowDocument == null)
                return false;

            // For example, a flow with one visualization action and two metric items counts 3 and
            // can be deployed. A flow with only other kinds of actions counts 0 and cannot.
            return flowDocument.Actions.Count(x => x.TemplateType == FlowActionTemplateType.Visualization  || x.ItemData is DataflowTransfer.DataflowItemDataMetricBase) > 0;
        }

        /// <summary>
        /// Performs the main task of the command
        /// </summary>
        protected override void Perform()
        {
            try
            {
                var doc = (Selmerel.Transfer.Dataflow.DataflowDocument)GetDocument();
                
                PlotDeploymentValidator.Validate(doc);
                PlotDeploymentValidator.ValidatedDirtyFlag(IdeManager.Instance.SelectedDocument as DocumentWindowDataflowWpf);
                PlotDeploymentValidator.ValidateCluster();

                // Not awaited, so exceptions thrown by Deploy are not caught by the catch block
                // below.
                Task.Run(() =>
                {
                    new PlotDeploymentManager(doc).Deploy();

                });
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e.Message);
            }
        }

        
        private IPersistable GetDocument()
        {
            var documentWindow = IdeManager.Instance.SelectedDocument as DocumentWindowDataflowWpf;
            if (documentWindow == null) return null;
            // The instance name is set to the window's file name on every call, including calls
            // made from Enabled.
            documentWindow.CurrentInstance.Name = IdeManager.Instance.SelectedDocument.FileName;
            return documentWindow.CurrentInstance;
        }

    }
}
