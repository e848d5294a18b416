/*
 * Shows a workflow's progress. The view owns a DiagramDocumentVisualWorkflowMonitor, registers
 * itself as that document's default view, and draws new links as WorkflowMonitorLink. The two
 * UpdateNode overloads find a node by task or action name and refresh it from monitoring info.
 * Double-clicking a node that ended in error shows its stored error details.
 */
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.ServerManager;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class DiagramViewVisualMonitor : DiagramViewFlowBase, ICleanable
    {

        public static readonly Color NormalFlowColor = Color.Green;
        public static readonly Color ErrorFlowColor = Color.Red;

        public DiagramViewVisualMonitor()
        {
            Document = new DiagramDocumentVisualWorkflowMonitor();
            ((DiagramDocumentBase)Document).DefaultView = this;
            NewLinkClass = typeof(WorkflowMonitorLink);
        }

        public new Transfer.FlowDocument FlowDocument
        {
            get => base.FlowDocument;
            set => ((DiagramDocumentFlowBase)Document).FlowDocument = value;
        }
        public void Clean()
        {
            ((DiagramDocumentVisualWorkflowMonitor) Document).Clean();
        }

        protected override void HandleGoObjectDoubleClick(GoObject goObject)
        {
            if (!(goObject.TopLevelObject is FlowMonitoringNode node)) return;
            if (node.CurrentStatus == JobStatus.TerminatedDueToError && node.UserObject is TaskMonitoringInfo)
            {
                InfoBox.ShowError(FindForm(), 
                    ((TaskMonitoringInfo)node.UserObject).ErrorInfo);
            }
        }

        /// <summary>
        /// Expects a node named taskInfo.Name to exist. Each link leaving the node's outgoing ports
        /// is marked Completed exactly when the status is Completed, so a later non-completed
        /// status clears the mark.
        /// </summary>
        internal void UpdateNode(TaskMonitoringInfo taskInfo)
        {
            FlowMonitoringNode node = (FlowMonitoringNode) ((DiagramDocumentFlowBase)Document).FindFlowNode(taskInfo.Name);

            node.UserObject = taskInfo;
            node.Refresh(taskInfo);

            foreach (IGoPort port in node.GetOutGoingPorts())
            {
                foreach (IGoLink link in port.Links)
                {
                    ((WorkflowMonitorLink)link).Completed = taskInfo.Status == JobStatus.Completed;
                }
            }
        }

        internal void UpdateNode(ActionMonitoringInfo actionInfo)
        {
            FlowMonitoringNode node = (FlowMonitoringNode)((DiagramDocumentFlowBase)Document).FindFlowNode(actionInfo.Name);

            // Unlike the task overload, this one ignores an unknown action name.
            if (node == null)
            {
                return;
            }

            node.Refresh(actionInfo);
        }



    }
}
