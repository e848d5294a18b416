/*
 * Shows a running flow as a monitoring diagram and reports on its tasks. The constructor creates a
 * monitoring document tied to the view's diagram component and gives it the component view as its
 * default view. The FlowDocument property reads from the base view but writes to that document
 * model. UpdateNode attaches live task information to the node whose name matches the task.
 * Double-clicking a node that ended in error shows the message of its stored task information.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DiagramViewVisualMonitorWpf : DiagramViewFlowBaseWpf, ICleanable
    {
        public static readonly System.Windows.Media.Color NormalFlowColor = System.Windows.Media.Colors.Green;
        public static readonly System.Windows.Media.Color ErrorFlowColor = System.Windows.Media.Colors.Red;

        public DiagramViewVisualMonitorWpf() : base()
        {
            // DiagramDocument has to be assigned before the next line, which casts it to set its
            // default view.
            DiagramDocument = new DiagramDocumentVisualWorkflowMonitor(DiagramViewComponent);
            (DiagramDocument as DiagramDocumentModelBase).DefaultView = GetComponentView();
        }

        public new FlowDocument FlowDocument
        {
            get => base.FlowDocument;
            // The setter writes to the document model's FlowDocument, not to the base property;
            // the cast throws if DiagramDocument is not a DiagramDocumentFlowModel.
            set => ((DiagramDocumentFlowModel)DiagramDocument).FlowDocument = value;
        }

        public void Clean()
        {
            ((DiagramDocumentVisualWorkflowMonitor)DiagramDocument).Clean();
        }

        protected override void HandleGoObjectDoubleClick(IDiagramObject goObject)
        {
            var flowMonitoringNodeData = goObject.TopLevelObject as FlowMonitoringNodeData;
            // Only monitoring nodes in TerminatedDueToError react, and only when they carry task
            // information; every other double-click does nothing.
            if (flowMonitoringNodeData != null && flowMonitoringNodeData.CurrentStatus == JobStatus.TerminatedDueToError)
            {
                var taskInfo = flowMonitoringNodeData.UserObject;
                if (taskInfo != null)
                {
                    InfoBoxWPF.ShowError(taskInfo.ErrorInfo.Message);
                }
            }
        }

        internal void UpdateNode(TaskMonitoringInfo taskInfo)
        {
            // The node is found by task name and must be a FlowMonitoringNodeData, or the cast
            // throws.
            var node = ((DiagramDocumentFlowModel)DiagramDocument).FindFlowNode(taskInfo.Name);
            ((FlowMonitoringNodeData)node).UserObject = taskInfo;
        }

        internal void UpdateNode(ActionMonitoringInfo actionInfo)
        {
        }
    }
}
